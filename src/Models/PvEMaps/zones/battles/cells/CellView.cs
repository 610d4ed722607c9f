/*
 * Reads one non-plain cell's settings from its node: creator and dropdown flags, a teleport exit,
 * trigger, element and effect ids, and two more flags. Every string defaults to empty, so none is
 * null.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.Models.PvEMaps.zones.battles.cells
{
    public class CellView
    {
        public readonly bool IsCreater;
        public readonly bool IsDropdown;
        /// <summary>The cell that a piece here comes out of the teleport at, or -1.</summary>
        public readonly int TeleportOut;
        public readonly string Trigger;
        public readonly string Element;
        public readonly string Effect;
        public readonly bool IsImediatly;
        public readonly bool IsPvpBuildingTask;

        public CellView(Dictionary<string, object> node)
        {
            IsCreater = node.GetBool("creater");
            IsDropdown = node.GetBool("dropdown");
            // -1 is the no-teleport value, and also the result when the key is absent.
            TeleportOut = node.GetInt("teleport_out", -1);
            Trigger = node.GetString("trigger", string.Empty);
            Element = node.GetString("element", string.Empty);
            Effect = node.GetString("effect", string.Empty);
            IsImediatly = node.GetBool("imediatly");
            // ElementBase also has an IsPvpBuildingTask field of the same name.
            IsPvpBuildingTask = node.GetBool("pvp_building_task");
        }
    }
}
