// Stand-in for the stats server (see FlowerServer): one logged page view or click.
using System.Collections.Generic;

namespace GameServer
{
    public class StatEvent
    {
        /// <summary>/ping/flower/pv or /ping/flower/click.</summary>
        public string path;
        public Dictionary<string, string> param;
    }
}
