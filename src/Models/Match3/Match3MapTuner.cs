/*
 * Applies a battle description to a Match3Map in two passes. TuneMapFirstPass chooses the victory
 * and game-over rules from the battle type and sets GameType. It also marks creator, dropdown,
 * teleport and trigger cells. It then places elements whose category or effect is in the first
 * sets, or that are flagged IsImediatly. TuneMapSecondPass places every other described element,
 * so each described element is set by exactly one pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Models.Match3.boosters;
using Assets.Core.Models.Match3.elements.behaviours.building;
using Assets.Core.Models.Match3.modelParams;
using Assets.Core.Models.Match3.tasks;
using Assets.Core.Models.Match3.tasks.behaviours;
using Assets.Core.Models.Match3.tasks.views;
using Assets.Core.Models.Match3View.elements;
using Assets.Core.Models.PvEMaps.complexity;
using Assets.Core.Models.PvEMaps.zones.battles.cells;
using Assets.game.match3.model.skinnerBox;
using UnityEngine;

namespace Assets.Core.Models.Match3 
{ 
	public class Match3MapTuner 
	{
		/// <summary>
		/// Element categories placed in the first pass; every other category waits for the second
		/// pass.
		/// </summary>
		private readonly List<string> _firstElementsSet = new List<string>()
		{
			"building",
			"defence_building",
			"boarding",
			"fence",
            "empty",
			"spec_building",
            "blocker"
        };

		/// <summary>
		/// Effects that move their element into the first pass whatever its category.
		/// </summary>
		private readonly List<string> _firstEffectsSet = new List<string>()
		{
			"root",
			"stun",
            "sleep",
            "frozen"
		};

		public void TuneMapFirstPass(Match3Map map)
		{
			
			// For "on_time", GameValue sets both TimeLimit and Steps; other types use it only for
			// Steps.
			switch (map.BattleView.TypeOfBattle)
			{
				case "on_time":
					map.TimeLimit = map.BattleView.GameValue;
					map.Steps = map.BattleView.GameValue;
					map.GameType = GameTypes.Time;
					map.VictoryCondition = match3Map => match3Map.Tasks.All(task => task.IsComplete);
					map.GameOverCondition = match3Map => match3Map.TimeLimit <= 0;
					break;
				case "pvp":
					map.Steps = map.BattleView.GameValue;
					// In pvp one completed task wins. The game ends when steps run out or every
					// task is done.
					map.VictoryCondition = match3Map => match3Map.Tasks.Any(task => task.IsComplete);
					map.GameOverCondition = match3Map => match3Map.Steps <= 0 || match3Map.Tasks.All(task => task.IsComplete);
					break;
				case "balloon":
					map.Steps = map.BattleView.GameValue;
					map.VictoryCondition = match3Map => match3Map.Tasks.All(task => task.IsComplete);
					// Balloon battles also end once no cell holds an ice trigger or a bonus_chest.
					map.GameOverCondition =
						match3Map =>
							match3Map.Steps <= 0
							|| map.VictoryCondition(map)
							|| (!map.GetAllCells(cell => map.IsTrigger(cell, "ice")).Any()
								&& !map.GetAllCells(cell => map.IsCompareId(cell, "bonus_chest")).Any());
					break;
				default:
					map.Steps = map.BattleView.GameValue;
					map.VictoryCondition = match3Map => match3Map.Tasks.All(task => task.IsComplete);
					// If NeedSpendMoves is false, completing all tasks ends the game at once.
					map.GameOverCondition =
						match3Map =>
							match3Map.Steps <= 0
							|| (!map.BattleView.NeedSpendMoves
							&& map.VictoryCondition(map));
					break;
			}

			var tasks = map.TasksExist("dropdown");
			if (tasks.Count > 0)
			{
				map.GameType = GameTypes.DropDown;
			}

			// A bonus_chest element task sets FindChest, which overrides DropDown from the check
			// above.
			foreach (var task in map.Tasks)
			{
				
				var elTask = task as ElementTask;
				if (elTask != null && elTask.ElementId == "bonus_chest")
				{
					map.GameType = GameTypes.FindChest;
					break;
				}
			}

			for (int i = 0; i < Match3Map.Width * Match3Map.Height; i++)
			{
				var cellId = i.ToString();
				if (!map.BattleView.MapCells.ContainsKey(cellId)) continue;
				var cellDescr = map.BattleView.MapCells[cellId];
				if (cellDescr.IsCreater) map[i].IsCreator = true;
				if (cellDescr.IsDropdown) map[i].IsDropdown = true;

				if (cellDescr.TeleportOut != -1) map[i].SetAsTeleportIn(map[cellDescr.TeleportOut]);
				if (NotEmpty(cellDescr.Trigger))
				{
					map[i].SetTaskElement(cellDescr.Trigger, false);
				}
				if (NotEmpty(cellDescr.Element))
				{
					var elDescr = map.GameManager.References.Match3View.ElementsView[cellDescr.Element];

					if (_firstElementsSet.Contains(elDescr.Category) ||
						(NotEmpty(cellDescr.Effect) && _firstEffectsSet.Contains(cellDescr.Effect)) || cellDescr.IsImediatly)
					{
						var spawn = !(cellDescr.Element == "emptycell" || cellDescr.Element == "blocked_cell");


						var newElement = map[i].SetElement(cellDescr.Element, spawn);
						newElement.IsPvpBuildingTask = cellDescr.IsPvpBuildingTask;
					    newElement.IsNew = false;
					    // In PvP and replay battles, infects buildings start with one extra hit
					    // point.
					    if ((map.BattleType == GameTypes.PvpBattle) || (map.BattleType == GameTypes.ReplayBattle)) {
					        if (map.IsTypeOf(map[i], "infects")) {
					            var building = newElement as BuildingElementBase;
					            building.SetHp(building.Hp + 1);
					        }
					    }

					    // The second pass skips the cells placed here, so their effect, of either set,
					    // is applied here.
					    if (NotEmpty(cellDescr.Effect) && cellDescr.Effect != "empty")
						{
							var effect = cellDescr.Effect;
							newElement.SetEffect(effect, map.Effects.GetNode(effect));
						}
					}
				}
			}
		}

		public List<Match3Cell> TuneMapSecondPass(Match3Map map)
		{
			var creators = new List<Match3Cell>();
			for (int i = 0; i < Match3Map.Width * Match3Map.Height; i++)
			{
				var cellId = i.ToString();
				if (!map.BattleView.MapCells.ContainsKey(cellId)) continue;
				var cellDescr = map.BattleView.MapCells[cellId];
				
				if (NotEmpty(cellDescr.Element))
				{
					var elDescr = map.GameManager.References.Match3View.ElementsView[cellDescr.Element];

					// Exact complement of the first-pass condition, so the cells placed there are
					// skipped.
					if (!_firstElementsSet.Contains(elDescr.Category) &&
						((!NotEmpty(cellDescr.Effect) || !_firstEffectsSet.Contains(cellDescr.Effect)) && !cellDescr.IsImediatly))
					{
						// If the cell already holds an element, its UniqueId and the replacement
						// are passed to ChangeElementInRecord.
						var uniqueId = -1;
						if (!map[i].IsEmpty) uniqueId = map[i].Element.UniqueId;
						var newElement = map[i].SetElement(cellDescr.Element, false);
					    newElement.IsNew = false;
					    if (uniqueId != -1) map.ChangeElementInRecord(uniqueId, newElement);
						if (NotEmpty(cellDescr.Effect) && !_firstEffectsSet.Contains(cellDescr.Effect))
						{
                            var effect = cellDescr.Effect;
							newElement.SetEffect(effect, map.Effects.GetNode(effect));
						}
						// The returned list holds the cells given an element in this pass, in cell
						// order.
						creators.Add(map[i]);
					}
				}
				else if (NotEmpty(cellDescr.Effect) && !_firstEffectsSet.Contains(cellDescr.Effect) && !map[i].IsEmpty && !map.IsHasEffect(map[i]))
				{
					// A cell that describes only a non-first-set effect gets it on its current
					// element, if one exists and has no effect yet.
					var effect = cellDescr.Effect;
					map[i].Element.SetEffect(effect, map.Effects.GetNode(effect));
				}
			}
			return creators;
		}

		private bool NotEmpty(string str)
		{
			return !string.IsNullOrEmpty(str);
		}
	
	}
}
