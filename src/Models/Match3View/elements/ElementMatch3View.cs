using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.Models.Match3View.elements
{
    /// <summary>
    /// An element's description. Type is the class that plays it; a simple piece's FriendId is its
    /// colour, and bonuses of a colour share it.
    /// </summary>
    public class ElementMatch3View
    {
        public readonly string Id;
        public readonly string FriendId;
        public readonly string Category;
        public readonly string Type;
        public readonly int Hp;
        public readonly int Cooldown;
        /// <summary>A line bonus fires its row ("h") or its column ("v").</summary>
        public readonly string Direction;
        private readonly Dictionary<string, object> _bonuses;

        public ElementMatch3View(string id, Dictionary<string, object> node)
        {
            Id = id;
            FriendId = node.GetString("friend_id", string.Empty);
            Category = node.GetString("category", string.Empty);
            Type = node.GetString("type", "element");
            Hp = node.GetInt("hp");
            Cooldown = node.GetInt("cooldown");
            Direction = node.GetString("direction", string.Empty);
            _bonuses = node.TryGetNode("bonuses");
        }

        /// <summary>This colour's bonus of that title: the first orientation for true, the second for false.</summary>
        public string GetBonusId(string title, bool dir)
        {
            var ids = (List<object>) _bonuses[title];
            return (string) ids[dir ? 0 : 1];
        }
    }
}
