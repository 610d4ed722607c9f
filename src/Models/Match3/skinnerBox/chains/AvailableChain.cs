/*
 * Base class for one candidate pattern: a cell CellFrom that would move into CellTo, together with
 * the cells the move should line up. Construction fills CellsCombination through the subclass
 * hook, then derives CellsChain from it. CheckCombination and CheckChain are two independent tests
 * that read the shared Map. As side effects they record the matched colour in Color or ColorChain.
 */
using System.Collections.Generic;
using Assets.game.match3.model.skinnerBox.chains;

namespace Assets.Core.Models.Match3.skinnerBox.chains
{
    public abstract class AvailableChain
    {
        public AvailableChainType Type;
        public string Direction;
        public Match3Cell CellFrom;
        public Match3Cell CellTo;
        public string Color;
        public string ColorChain;
        public List<Match3Cell> CellsCombination = new List<Match3Cell>();
        public List<Match3Cell> CellsChain;
        protected Match3Map Map;

        /// <summary>
        /// Init runs inside the base constructor, before any subclass constructor body. An
        /// InitCombination override can therefore rely only on Map and CellTo being set.
        /// </summary>
        protected AvailableChain(Match3Map map, Match3Cell cell)
        {
            Map = map;
            CellTo = cell;
            Init();
        }

        public void Init()
        {
            InitCombination();
            InitChain();
        }

        protected virtual void InitCombination()
        {
        }

        /// <summary>
        /// Example: if CellsCombination is {A, CellFrom, B}, CellsChain becomes {A, B, CellTo}.
        /// This is the line as it would look after the move. If CellFrom is null, CellTo is
        /// appended to the full copy.
        /// </summary>
        protected virtual void InitChain()
        {
            CellsChain = new List<Match3Cell>(CellsCombination);
            if (CellFrom != null)
            {
                CellsChain.Remove(CellFrom);
            }

            if (CellTo != null)
            {
                CellsChain.Add(CellTo);
            }
        }

        /// <summary>
        /// Both ends of the move must be movable and switchable, and there must be at least three
        /// cells. Each cell must also be chainable.
        /// </summary>
        public virtual bool CheckCombination()
        {
            if (!Map.CanMove(CellTo) || !Map.CanSwitch(CellTo))
            {
                return false;
            }

            if (CellFrom == null || !Map.CanMove(CellFrom) || !Map.CanSwitch(CellFrom))
            {
                return false;
            }

            if (CellsCombination.Count < 3)
            {
                return false;
            }

            Color = string.Empty;

            foreach (Match3Cell cell in CellsCombination)
            {
                if (!Map.CanChain(cell))
                {
                    return false;
                }

                // A new, unmodified element has no settled colour yet, so it neither sets Color
                // nor conflicts with it.
                if (cell.Element.IsNew && !cell.IsModified)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(Color) && Color != cell.Element.Description.FriendId)
                {
                    return false;
                }

                if (!Map.ElementsGenerator.Elements.ContainsKey(cell.Element.Description.FriendId))
                {
                    return false;
                }

                Color = cell.Element.Description.FriendId;
            }

            // A settled CellTo that already has the target colour is rejected. When every
            // combination cell is new, Color stays empty and this check is skipped.
            if (!CellTo.Element.IsNew || CellTo.IsModified)
            {
                if (!string.IsNullOrEmpty(Color) && CellTo.Element.Description.FriendId == Color)
                {
                    return false;
                }
            }

            int count = 0;
            foreach (Match3Cell cell in CellsCombination)
            {
                if (!cell.Element.IsNew || cell.IsModified)
                {
                    count++;
                }

                if (cell.Element.IsNew && !cell.IsModified && !string.IsNullOrEmpty(Color))
                {
                    if (cell.Element.BlockedColor.Contains(Color))
                    {
                        return false;
                    }
                }
            }

            // Example: three settled cells give count 3 and fail. Two settled cells plus one new
            // cell give count 2 and pass, provided the new cell does not block Color.
            if (count == 3)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires exactly three cells, and every settled one must share a single FriendId. Any
        /// element whose Id is "shifting" rejects the chain.
        /// </summary>
        public virtual bool CheckChain(float maxTime)
        {
            if (CellsChain.Count != 3)
            {
                return false;
            }

            // Reset because CheckChain may run more than once on the same instance.
            ColorChain = string.Empty;

            foreach (Match3Cell cell in CellsChain)
            {
                if (!Map.CanChain(cell))
                {
                    return false;
                }

                if (!cell.Element.IsNew || cell.IsModified)
                {
                    if (!string.IsNullOrEmpty(ColorChain) && ColorChain != cell.Element.Description.FriendId)
                    {
                        return false;
                    }

                    ColorChain = cell.Element.Description.FriendId;
                }
            }

            int count = 0;
            int newCount = 0;
            float energyTime = float.MaxValue;

            foreach (Match3Cell cell in CellsChain)
            {
                if (!cell.Element.IsNew || cell.IsModified)
                {
                    count++;
                }

                if (cell.Element.IsNew)
                {
                    newCount++;
                }

                if (cell.Element.Id == "shifting")
                {
                    return false;
                }

                if (cell.Element.IsNew && !cell.IsModified && !string.IsNullOrEmpty(ColorChain))
                {
                    if (cell.Element.BlockedColor.Contains(ColorChain))
                    {
                        return false;
                    }
                }

                // energyTime ends as the smallest maxTime - StartTime. For example, with maxTime
                // 10 and StartTimes 9.7, 9.9 and 9.85, the values are 0.3, 0.1 and 0.15, so the
                // minimum is 0.1 and the check passes.
                float cellTime = maxTime - cell.Element.StartTime;
                if (cellTime < energyTime)
                {
                    energyTime = cellTime;
                }
            }

            if (energyTime > 0.2f)
            {
                return false;
            }

            // newCount counts every new element, modified or not. The chain therefore fails when
            // all three cells are settled or when all three are new.
            if (count == 3 || newCount == 3)
            {
                return false;
            }

            return true;
        }
    }
}
