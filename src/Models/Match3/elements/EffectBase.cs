using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.Models.Match3.elements
{
    /// <summary>An effect on an element (frozen, web): it holds the element in place until its hit points are gone.</summary>
    public class EffectBase
    {
        public readonly string Id;
        public int Hp;
        public float CreateDuration = 0.3f;
        public float DestroyDuration = 0.3f;

        public EffectBase(string id, Dictionary<string, object> node)
        {
            Id = id;
            Hp = node.GetInt("hp", 1);
        }
    }
}
