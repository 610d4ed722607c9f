/*
 * Runs the match-3 turn loop. Create sets up the board once, and GameMatch3NoStep settles it
 * without spending a move. ProcessingActions handles a swap, and GameMatch3Vp spends the move and
 * resolves the board. Match3CycleVp repeats booster processing, shifting down, element iterations
 * and harvesting until the board stops changing, and runs the end-of-turn phase once per cycle.
 * With Visually set, Record goes to OnShowIterationsRecord; otherwise CheckGameover runs directly,
 * so play works without a view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Models.Match3.boosters;
using Assets.Core.Models.Match3.elements;
using Assets.Core.Models.Match3.modelParams;
using Assets.Core.Models.Match3.tasks.behaviours;
using Assets.Core.Models.Match3.tasks.views;
using Assets.Core.Models.Match3View.elements;
using Assets.Core.Models.PvEMaps.complexity;
using Assets.Core.Models.PvEMaps.zones.battles;
using Assets.Core.Models.Randoms;
using Assets.game.match3.model.skinnerBox;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Core.Models.Match3 {
    public class Match3MapVirtualPlayer : Match3Map {
        public int ThreadId;

        public Match3MapVirtualPlayer(GameTypes battleType, Manager.GameManager gameManager,
            BattleView battleView, SinRandomModel random, MonoBehaviour behaviour,
            IList<int> stars, bool visually = true, bool isTutorial = false) :
            base(battleType, gameManager, battleView, random, behaviour, stars, visually, isTutorial) {
        }

        public override void Create() {
            // _created makes repeated calls do nothing.
            if (_created) return;

            var complexityView = GameManager.References.BattleComplexitiesView[_complexityId];
            _skinnerBox = new SkinnerBox(this, ElementsGenerator, complexityView);
            _skinnerBox.SetColors();
            Record.Clear();
            // Outside PvE, every cell's time starts at 2 and a booster that damages all buildings
            // fires first, with the cell list {-1}.
            if (BattleType != GameTypes.PvEBattle) {
                SetTimeAllCells(2);
                var booster = (BoosterMatch3) Factory.FactoryManager.Factory.Build(typeof (BoosterMatch3), "damage_all_buildings", this,
                    "start_pvp_all_damage", BoostersRepository.GetNode("start_pvp_all_damage"));
                booster.Activate(new List<int> {-1});
            }
            CreateElements();
            UpdateElementsCount();
            UncheckNew();
            UncheckHarvested();
            switch (GameType) {
                case GameTypes.DropDown:
                    if (TasksExist("dropdown").Count > 0)
                        MaxDropdown = TasksExist("dropdown")[0].Value;
                    _dropdownStepsTrigger = BattleView.DropDownCounter;
                    _maxDropdownOnField =
                        GetAllCells(IsDropdown).Count();
                    break;
            }
            // The opening settle is a special cycle: it spends no move and skips end-of-turn
            // processing.
            GameMatch3NoStep();
            StartGameOnTime();
            if (IsTutorialActive) new TutorialEffectBooster(this, "tutorial_selected_booster", Match3Repository);
            _created = true;
            if (Visually && OnCreate != null) OnCreate();
        }

        public override void GameMatch3NoStep() {
            if (OnStartTurn != null) OnStartTurn(0);
            Match3CycleVp(true);
            UpdateElementsCount();
            if (Visually) {
                if (OnShowIterationsRecord != null) OnShowIterationsRecord(Record);
            } else {
                CheckGameover();
            }
        }

        public override void ProcessingActions(int cell1, int cell2) {
            Cell1 = cell1;
            Cell2 = cell2;

            var c1 = this[cell1];
            var c2 = this[cell2];
            var direction = string.Empty;

            var process = CheckProcessAvailable(c1, c2, ref direction);

            // Result 3 means the swap is allowed, so the first element interacts with the second.
            if (process == 3) {
                ResetElementsState();
                c1.Element.Interact(c2, direction);
            }
            if (Visually) {
                if (OnExchange != null) OnExchange(process, cell1, cell2, string.Empty);
            } else {
                // Without a view, results 0 and 1 end the game as a loss; any other result plays
                // the move.
                if (process != 1 && process != 0) {
                    GameMatch3Vp();
                } else OnGameover(false);
            }
        }

        public void GameMatch3Vp(int moveCost = 1) {
            // A zero moveCost skips the log entry and the skinner step. It still counts a dropdown
            // step and runs the cycle.
            if (moveCost != 0) AddActionInGameLog("move", new []{Cell1, Cell2});
            SpentSteps += moveCost;
            Steps -= moveCost;

            if (OnStartTurn != null) OnStartTurn(moveCost);
    
            _dropdownSteps++;
            if (Steps < 0) Steps = 0;
            if (moveCost > 0) _skinnerBox.IncStep();
            if (Visually && OnChangeSteps != null) OnChangeSteps();
            Match3CycleVp();
            UpdateElementsCount();
            if (Visually) {
                if (OnShowIterationsRecord != null) OnShowIterationsRecord(Record);
            } else {
                CheckGameover();
            }
        }

        /// <summary>
        /// isSpecial runs only the settling loop and skips cooldowns, the turn phase, clearing used
        /// boosters and preparing.
        /// </summary>
        private void Match3CycleVp(bool isSpecial = false) {
            var cycle = true;
            var doTurn = false;

            ResetElementsState();

            _scoreModifier = 1;
            _chainsCount = 0;
            Harvesting();
            UncheckHarvested();
            while (cycle) {
                _skinnerBox.IncIteration(_chainsCount);

                ProcessBoostersIteration(isSpecial);

                var doIteration = ShiftDownMapIteration();
                _skinnerBox.Process(doIteration);

                // An element that covers several cells appears in each of them; the list makes
                // Iteration run once per element.
                var quotesElements = new List<ElementBase>();
                foreach (var cell in this) {
                    if (cell.IsEmpty) continue;
                    if (quotesElements.Contains(cell.Element)) continue;
                    cell.Element.Iteration();
                    quotesElements.Add(cell.Element);
                }
                
                var harvested = Harvesting();
                UncheckHarvested();

                // The loop continues while ShiftDownMapIteration returns false or something was
                // harvested.
                cycle = !doIteration || harvested;
                if (!isSpecial) {
                    var cooldowns = GetAllCells(IsCooldown).ToList();
                    foreach (var cell in cooldowns) cell.Element.IterationProcessCooldown();
                    // Runs once per cycle, the first time the board settles. It calls Step,
                    // cooldowns, infections, EndStep and booster steps, then forces cycle on so
                    // their results settle too.
                    if (!cycle && !doTurn) {
                        SetMaxTimeAllCells();
                        var quotesSteps = new List<ElementBase>();
                        foreach (var cell in this) {
                            if (cell.IsEmpty) continue;
                            if (quotesSteps.Contains(cell.Element)) continue;
                            cell.Element.Step();
                            quotesSteps.Add(cell.Element);
                        }

                        ProcessCooldownInElement(false);
                        ProcessCooldownInElement(true);

                        // Infects.IsAvailable is static and shared by every map. The first time
                        // infects are found while it is false, infections are skipped and the flag
                        // is set; later turns process them.
                        var inf = GetAllCells("infects", IsCompareId).ToList();
                        if (inf.Count > 0) {
                            if (Match3.elements.behaviours.building.Infects.IsAvailable)
                                Match3.elements.behaviours.building.Infects.ProcessInfections(this, inf);
                            Match3.elements.behaviours.building.Infects.IsAvailable = true;
                        }

                        var quotesEndSteps = new List<ElementBase>();
                        foreach (var cell in this) {
                            if (cell.IsEmpty) continue;
                            if (quotesEndSteps.Contains(cell.Element)) continue;
                            cell.Element.EndStep();
                            quotesEndSteps.Add(cell.Element);
                        }

                        ProcessBoostersStep();

                        SetMaxTimeAllCells();

                        ResetSpeed();
                        doTurn = true;
                        cycle = true;
                    }
                }

                // Once the board has settled, ProcessBoostersAllSteps may restart the loop.
                if (!cycle) cycle = ProcessBoostersAllSteps();
                UncheckHarvested();
            }
            if (!isSpecial) {
                ClearUsedBoosters();
                var prepares = GetAllCells(CanPrepare).ToList();
                foreach (var cell in prepares) cell.Element.ProcessPrepare();
            }
            UncheckNew();
            ResetFieldStates();

            _scoreModifier = 1;
        }
    }
}
