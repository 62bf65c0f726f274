/*
 * Merge adds to first only the keys of second that it lacks, so first's values win: {a:1} with
 * {a:2,b:3} gives {a:1,b:3}. first is changed in place and returned, a null first becomes a new
 * empty dictionary, and a null second returns first as is.
 */
using System.Collections.Generic;

static class DictTools
{

    public static Dictionary<string, string> Merge(Dictionary<string, string> first, Dictionary<string, string> second)
    {
        if (first == null)
        {
            first = new Dictionary<string, string>();
        }

        if(second == null){
            return first;
        }
    
        foreach (var item in second.Keys) {
            if(!first.ContainsKey(item)){
                first.Add (item, second[item]);
            }
        }
        return first;
    }
}
