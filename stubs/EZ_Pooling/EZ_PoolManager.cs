// Stand-in for the EZ_Pooling pool manager: Spawn reuses a despawned copy of the prefab or makes one with
// Instantiate; Despawn deactivates the copy and keeps it for the next Spawn.
using System.Collections.Generic;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        static readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        static readonly Dictionary<Transform, Stack<Transform>> idle = new Dictionary<Transform, Stack<Transform>>();

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            if (idle.TryGetValue(prefab, out var stack))
                while (stack.Count > 0)
                {
                    var t = stack.Pop();
                    if (t == null) continue;
                    t.position = position;
                    t.rotation = rotation;
                    t.gameObject.SetActive(true);
                    return t;
                }
            var copy = Object.Instantiate(prefab, position, rotation);
            copy.gameObject.SetActive(true);
            prefabOf[copy] = prefab;
            return copy;
        }

        public static void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
            if (!prefabOf.TryGetValue(instance, out var prefab)) return;
            if (!idle.TryGetValue(prefab, out var stack)) idle[prefab] = stack = new Stack<Transform>();
            if (!stack.Contains(instance)) stack.Push(instance);
        }
    }
}
