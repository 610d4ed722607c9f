/*
 * Runs a batch of automated match-3 battles for a chosen zone, battle and complexity, then reports
 * how they went. The dropdown handlers fill their lists from the references and pick the battle
 * model and view. Play starts a series that is driven by map events. At each end of turn the
 * heaviest-weighted available swap under the current strategy is made. Game over either runs a
 * victory emulation or records the game directly, and the next game starts until the requested
 * count is reached. The per-game records are then totalled into a table row and a report appended
 * to the log file.
 */
using Assets.Core.Extensions;
using Assets.Core.VPlayer.VpContent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Core.VPlayer
{
    public class VirtualPlayerDialogController : Game.Dialogs.ModalDialogController
    {
        public TMP_Dropdown ZoneList;
        public TMP_Dropdown BattleList;
        public TMP_Dropdown ComplexityList;
        public InputField AttempsInput;
        public Transform ItemsPlacer;
        public GameObject ItemPrefab;
        public Button StartButton;
        public Button ClearButton;
        public Text ProgressLabel;

        /// <summary>
        /// Record of the game in progress. PlayNewGame replaces it, OnStartTurn counts its steps,
        /// and OnGameower and EndGame fill the rest before it is stored in _record.
        /// </summary>
        private PlayRecord _currentRecord;
        private string _currentComplexity;

        private Models.Match3.Match3MapVirtualPlayer _match3Map;
        private Models.Randoms.SinRandomModel _random;
        private Models.PvEMaps.zones.battles.BattleModel _model;
        private Models.PvEMaps.zones.battles.BattleView _viewModel;
        private string _currentZone;
        private string _currentBattle;
        /// <summary>
        /// Set when a game ends so that later end-turn and game-over events of that game are
        /// ignored; PlayNewGame resets it.
        /// </summary>
        private bool _gameower;
        /// <summary>
        /// True only while a battle is selected and no series is running; Play does nothing without
        /// it.
        /// </summary>
        private bool _prepared;
        /// <summary>
        /// The dropdown handlers return early until OnInit has created its helpers and set this.
        /// </summary>
        private bool _inited;
        /// <summary>
        /// True only while VictoryEmulation runs, so the turn and game-over events it triggers are
        /// not handled as normal play.
        /// </summary>
        private bool _victory;
        /// <summary>
        /// Requested number of games in the series, read from the attempts field in Play.
        /// </summary>
        private int _playCount;
        /// <summary>
        /// Number of series shown since the last clear; it numbers the table rows and keys _result.
        /// </summary>
        private int _testsCounter;
        /// <summary>
        /// One-based number of the game in progress, also its key in _record; when it equals
        /// _playCount the series stops.
        /// </summary>
        private int _currentGameCount;
        /// <summary>
        /// Total building and fence HP taken just after the map is built; EndGame subtracts the
        /// final total from it to get the damage.
        /// </summary>
        private int _startBuildingsHp;
        /// <summary>
        /// TsNow at the start of Play; ShowResults logs the time elapsed since then.
        /// </summary>
        private double _dt;
        private bool _playButtonState;

        /// <summary>
        /// Table rows keyed by series number; OnClearClick destroys their objects and empties it.
        /// </summary>
        private readonly Dictionary<int, VpTableItemController> _result = new Dictionary<int, VpTableItemController>();
        /// <summary>
        /// Finished games of the current series keyed by game number; cleared by Play and by
        /// selecting another battle, so results never mix.
        /// </summary>
        private readonly Dictionary<int, PlayRecord> _record = new Dictionary<int, PlayRecord>();

        private VpContent.VpStrategies _strategies;

        /// <summary>
        /// Key looked up in Strategies.json for every move; if it is missing, GetBestChain throws
        /// on the lookup.
        /// </summary>
        private string _currentStrategy = "Random";

        private VpPropertiesView _properties;
        private PropertiesSelector _propertiesSelector;
        /// <summary>
        /// Cells of the current game's first swap, from and to. ProcessStep fills it once per game
        /// and EndGame copies it into the record and clears it.
        /// </summary>
        private readonly List<int> _firstExchange = new List<int>();
        private VpContent.VpResult _vpResult;

        #region Init Dialog

        protected override void OnInit()
        {
            // VpStrategies reads its JSON file in its constructor, so the strategy weights are
            // loaded once when the dialog opens.
            _strategies = new VpStrategies();
            _properties = new VpPropertiesView();
            _vpResult = new VpResult();
            _propertiesSelector = new PropertiesSelector();

            ZoneList.onValueChanged.AddListener(OnSelectZone);
            BattleList.onValueChanged.AddListener(OnSelectBattle);
            ComplexityList.onValueChanged.AddListener(OnSelectComplexity);
            StartButton.onClick.AddListener(OnStartClick);
            ClearButton.onClick.AddListener(OnClearClick);
            StartButton.interactable = false;

            // One random model seeded with 0 is shared by every game of every series and is never
            // re-created.
            _random = new Models.Randoms.SinRandomModel(0);

            // Set before the fill calls below, because the selection handlers return early while
            // it is false.
            _inited = true;

            FillComplexity();
            FillZones();
            // The handlers ignore their argument and read each dropdown's current value. Selecting
            // the zone fills the battle list and selects a battle, which runs SetParams and
            // enables Start.
            OnSelectZone(0);
            OnSelectBattle(0);

            ProgressLabel.enabled = false;
        }

        private void OnStartClick()
        {
            Play();
        }

        private void OnClearClick()
        {
            // Row numbering starts again at 1 after a clear.
            _testsCounter = 0;
            foreach (var itemController in _result)
            {
                Destroy(itemController.Value.gameObject);
            }

            _result.Clear();
        }

        private void FillComplexity()
        {
            var battleComplexity = _manager.References.BattleComplexitiesView.Keys.ToList();
            // The first complexity becomes the default; First throws if the references hold no
            // complexities.
            _currentComplexity = battleComplexity.First();
            ComplexityList.ClearOptions();
            ComplexityList.AddOptions(battleComplexity);
        }

        public void OnSelectComplexity(int arg0)
        {
            if (!_inited) return;
            _currentComplexity = ComplexityList.options[ComplexityList.value].text;
        }

        private void FillZones()
        {
            // Zones come only from the map keyed "0"; SetParams uses the same key.
            var zones = _manager.References.PveMapViews["0"].Match3Zones.Keys.ToList();
            ZoneList.ClearOptions();
            ZoneList.AddOptions(zones);
        }

        public void OnSelectZone(int arg0)
        {
            if (!_inited) return;
            _currentZone = ZoneList.options[ZoneList.value].text;
            // Start stays blocked until a battle of the new zone is selected and SetParams runs. The
            // refilled list shows its first battle and tells no change, so that battle is selected here.
            _prepared = false;
            FillBattles();
            OnSelectBattle(BattleList.value);
        }

        private void FillBattles()
        {
            // Battles of the zone picked in OnSelectZone, so _currentZone must be set before this
            // runs.
            var battles = _manager.References.PveMapViews["0"].Match3Zones[_currentZone].BattlesView.Keys.ToList();
            BattleList.ClearOptions();
            BattleList.AddOptions(battles);
        }

        public void OnSelectBattle(int arg0)
        {
            if (!_inited) return;
            _currentBattle = BattleList.options[BattleList.value].text;
            SetParams();
        }

        private void SetParams()
        {
            // The model comes from the player's map state, while the view is looked up by the
            // model's Id rather than by the dropdown text.
            _model = _manager.Player.PveMaps["0"].Zones[_currentZone].Battles[_currentBattle];
            _viewModel = _manager.References.PveMapViews["0"].Match3Zones[_currentZone].BattlesView[_model.Id];
            // Records of the previously selected battle are dropped so the next series starts
            // empty.
            _record.Clear();
            StartButton.interactable = true;
            _prepared = true;
        }

        #endregion

        #region Play

        public void Play()
        {
            if (!_prepared) return;
            ProgressLabel.enabled = true;
            ProgressLabel.text = "0";

            // int.Parse throws on empty or non-numeric input; zero or negative counts just return.
            // Either way Start stays ready for a good count.
            _playCount = int.Parse(AttempsInput.text);

            if (_playCount <= 0)
            {
                return;
            }

            // Cleared once the count is good, so a second click cannot start an overlapping series.
            _prepared = false;

            _currentGameCount = 0;
            StartButton.interactable = false;
            _record.Clear();
            // The start time is taken here so that the logged duration covers the whole series.
            _dt = _manager.TsNow;
            PlayNewGame();
        }

        private void PlayNewGame()
        {
            // Any earlier map is disposed and unhooked first, so its events cannot reach this
            // dialog during the new game.
            if (_match3Map != null)
            {
                _match3Map.Dispose();
                DetachEvents();
                _match3Map = null;
            }

            _gameower = false;
            // The counter goes up before the game is played, so the first game is number 1 and
            // that number becomes its key in _record.
            _currentGameCount++;
            _currentRecord = new PlayRecord();

            // Each game gets a fresh virtual-player map built on the selected battle view and the
            // shared random model.
            _match3Map = new Models.Match3.Match3MapVirtualPlayer(Models.Match3.GameTypes.PvEBattle, _manager, _viewModel, _random, this,
                new List<int>(), false, false);
            // The starting HP is read before SetComplexity and Create run.
            _startBuildingsHp = GetBuildingsHp();
            // Handlers are attached before Create, so any turn or game-over events raised from
            // Create are handled.
            AttachEvents();

            _match3Map.SetComplexity(_currentComplexity);
            _match3Map.Create();
        }

        /// <summary>
        /// Получает количество хп башен
        /// </summary>
        /// <returns></returns>
        private int GetBuildingsHp()
        {
            // Sums the Hp of every cell that holds a building or a fence-category element; for
            // example, towers of 10 and 15 plus a fence of 5 give 30.
            int hp = 0;

            var buildings = _match3Map.GetAllCells(
                cell => _match3Map.IsBuilding(cell) || _match3Map.IsCategoryOf(cell, "fence"));

            foreach (var match3Cell in buildings)
            {
                var be = match3Cell.Element as Models.Match3.elements.behaviours.building.BuildingElementBase;
                hp += be.Hp;
            }

            return hp;
        }

        private void ProcessStep()
        {
            // Weighs every swap the field currently allows and takes the heaviest, or null when
            // none is available.
            var vars = GetBestChain(_match3Map.CheckFieldAvailable());

            // Only the first successful pick of a game is kept, because EndGame clears the list
            // after each game.
            if (_firstExchange.Count == 0 && vars != null)
            {
                _firstExchange.Add(vars.CellFrom);
                _firstExchange.Add(vars.CellTo);
            }

            if (vars != null)
            {
                // Performing the swap makes the map continue its turn, and the next OnEndTurn
                // calls back here, so the whole game runs through these events.
                _match3Map.ProcessingActions(vars.CellFrom, vars.CellTo);
            }
            else
            {
                // With no move left, the game is closed as a loss.
                Debug.Log("Error!");
                OnGameower(false);
            }
        }

        private Models.Match3.ChainAvailable GetBestChain(List<Models.Match3.ChainAvailable> variants)
        {
            // Strategy properties are matched to predicates by Id. A property whose Id is missing
            // from a selector table is skipped in that pass.
            var strategy = _strategies.Strategies[_currentStrategy];

            // Вычислить вес для каждого варианта:
            foreach (var variant in variants)
            {
                // The cells the chain would occupy after the swap: CellFrom is replaced by CellTo.
                var cells = variant.Cells.ToList();
                cells.Remove(variant.CellFrom);
                cells.Add(variant.CellTo);
                var weightChains = 0;
                foreach (var cell in cells)
                {
                    // Every link-type property whose predicate holds for a cross link of a chain
                    // cell adds its weight. For example, a weight 5 property matching 2 links
                    // gives 10.
                    var links = _match3Map[cell].GetCrossLinks();
                    foreach (var link in links)
                    {
                        foreach (var vpProperty in strategy)
                        {
                            if (!_propertiesSelector.LinckProperties.ContainsKey(vpProperty.Id))
                            {
                                continue;
                            }
                            // The property's params are copied for each call and then get the map,
                            // link and cell. Params must not already hold the keys map, link or
                            // cellId, because Dictionary.Add throws on a duplicate key.
                            var par = new Dictionary<string, object>(vpProperty.Params);
                            par.Add("map", _match3Map);
                            par.Add("link", link);
                            par.Add("cellId", cell);

                            if (_propertiesSelector.LinckProperties[vpProperty.Id](par))
                            {
                                weightChains += Convert.ToInt32(vpProperty.Weight);
                            }
                        }
                    }
                }
                variant.Weight = weightChains;
            }

            // Дополнительное модифицирование весов для вариантов:
            foreach (var vpProperty in strategy)
            {
                if (!_propertiesSelector.ChainsProperties.ContainsKey(vpProperty.Id))
                {
                    continue;
                }
                // Chain-type properties then adjust the weights of the whole variant list at once,
                // with the property's weight as input.
                _propertiesSelector.ChainsProperties[vpProperty.Id](_match3Map, variants, Convert.ToInt32(vpProperty.Weight));
            }

            // Отсортировать по весу и взять самый вес
            // Ascending order, last item: the heaviest chain; null if there are no variants.
            return variants.OrderBy(available => available.Weight).LastOrDefault();
        }

        /// <summary>
        /// Steps are counted only in normal play and only once the map reports SpentSteps above
        /// zero; the argument is not used.
        /// </summary>
        private void OnStartTurn(int i)
        {
            if (_victory || _match3Map.SpentSteps <= 0)
            {
                return;
            }
            _currentRecord.Steps++;
        }

        // Playing here:
        private void OnEndTurn()
        {
            if (_victory || _gameower)
            {
                return;
            }

            // Each end of turn makes the next move unless the game is over or the victory
            // emulation is running.
            ProcessStep();
        }

        private void OnGameower(bool isVictory)
        {
            // Ignores a repeated game-over for the same game and any raised during the emulation.
            if (_victory || _gameower)
            {
                return;
            }

            _gameower = true;
            // The score is taken before the victory emulation. FinalScore in EndGame includes the
            // emulation, so ShowResults can show the extra as FinalScore minus Score.
            _currentRecord.Score = _match3Map.Score;
            _currentRecord.Win = isVictory;

            if (_currentRecord.Win)
            {
                VictoryEmulation();
            }
            else
            {
                EndGame();
            }
        }

        private IEnumerator DelayedPlay()
        {
            // The old map is released now, but the next game only starts after the frame has
            // finished.
            if (_match3Map != null)
            {
                _match3Map.Dispose();
                DetachEvents();
                _match3Map = null;
            }

            yield return new WaitForEndOfFrame();
            PlayNewGame();
        }

        private void Stop()
        {
            ProgressLabel.enabled = false;
            ShowResults();
            StartButton.interactable = true;
            // The dialog is ready again for another series on the same battle.
            _prepared = true;
        }

        private void ShowResults()
        {
            _testsCounter++;
            float steps = 0;
            float score = 0;
            float finalScore = 0;
            int winCount = 0;
            int failsCount = 0;
            var damagesSumm = 0f;
            // Starts at int.MaxValue so the first win sets it; it is reset to 0 below when there
            // were no wins.
            var minDamagesSumm = int.MaxValue;
            int maxDamagesSumm = 0;
            var damagesPerStep = 0f;
            float fuuuFactor = 0;
            string winSeeds = string.Empty;
            string failSeeds = string.Empty;

            foreach (var play in _record)
            {
                // Steps, scores and damage are totalled over wins only, and FuuuFactor over losses
                // only; each total is then divided by its own count.
                if (play.Value.Win) // если победа:
                {
                    winCount++;
                    steps += play.Value.Steps;
                    score += play.Value.Score;
                    finalScore += play.Value.FinalScore;
                    if (minDamagesSumm > play.Value.Damage)
                        minDamagesSumm = play.Value.Damage;
                    if (maxDamagesSumm < play.Value.Damage)
                        maxDamagesSumm = play.Value.Damage;
                    damagesSumm += play.Value.Damage;
                    damagesPerStep += (float)play.Value.Damage / play.Value.Steps;
                    
                    if (!string.IsNullOrEmpty(winSeeds))
                    {
                        winSeeds += ", ";
                    }
                    // A line break goes before the 8th, 15th, 22nd win entry and so on, giving
                    // seven entries per line; losses below get eight per line.
                    if ((winCount - 1) % 7 == 0 && (winCount - 1) != 0)
                    {
                        winSeeds += "\n";
                    }

                    var first = string.Empty;
                    if (play.Value.FirstExchange.Count > 0)
                    {
                        // The first swap is shown as from-to with two-digit padding, for example
                        // 05-06, and is left out when the game made no swap.
                        first += ", " + FormatTwo(play.Value.FirstExchange[0]) + "-" + FormatTwo(play.Value.FirstExchange[1]);
                    }
                    // A win entry reads like [00042, 12, 05-06]: seed, steps, first swap.
                    winSeeds += "[" + FormatFive(play.Value.Seed) + ", " + FormatTwo(play.Value.Steps) + first + "]";
                }
                else // если поражение:
                {
                    failsCount++;
                    fuuuFactor += play.Value.FuuuFactor;

                    if (!string.IsNullOrEmpty(failSeeds))
                    {
                        failSeeds += ", ";
                    }
                    if ((failsCount - 1) % 8 == 0 && (failsCount - 1) != 0)
                    {
                        failSeeds += "\n";
                    }

                    // A loss entry reads like [00042, 37%]: seed and that game's FuuuFactor.
                    failSeeds += "[" + FormatFive(play.Value.Seed) + ", " + FormatTwo(play.Value.FuuuFactor) + "%]";
                }
            }

            if (winCount > 0)
            {
                steps = steps / winCount;
                score = score / winCount;
                finalScore = finalScore / winCount;
                damagesSumm = damagesSumm / winCount;
                damagesPerStep = damagesPerStep / winCount;
            }
            else
            {
                minDamagesSumm = 0;
            }

            if (failsCount > 0)
            {
                fuuuFactor = fuuuFactor / failsCount;
            }

            var item = Instantiate(ItemPrefab, ItemsPlacer, false);
            var controller = item.GetComponent<VpTableItemController>();

            controller.NumLabel.text = _testsCounter.ToString();
            controller.StepsLabel.text = Math.Round(steps, 2).ToString();
            // The label shows the average final score, then in brackets the part added after the
            // game's own score. For example, 1200 and 1000 give 1200(200).
            controller.ScoreLabel.text = Math.Round(finalScore) + "(" + Math.Round(finalScore - score) + ")";
            controller.WinFailLabel.text = winCount + "\n" + failsCount;
            // The damage label reads min | average | max | average damage per step, all over wins.
            controller.DamageLabel.text = minDamagesSumm + " | " + Math.Round(damagesSumm, 3) + " | " + maxDamagesSumm + " | " +
                                          Math.Round(damagesPerStep, 3);
            controller.FuuuFactorLabel.text = Math.Round(fuuuFactor) + "%";
            _result.Add(_testsCounter, controller);

            // The same figures are appended to the log file as text, one block per series.
            var result = "-------------------------------------------------------------------------------------------------------------------------------------------------\n";

            result += "Зона: " + _currentZone + ", Битва: " + _currentBattle + ", Комплексити: " + _currentComplexity +
                ", Стратегия : " + _currentStrategy + "\n";
            result += "Общий средний счёт: " + finalScore + ", Средний счёт игры: " + score +
                ", Средний счёт TotemRush: " + (finalScore - score) + "\n";
            result += "Прогонов: " + _currentGameCount + ", Побед: " + winCount + ", Поражений: " +
                failsCount + ", FuuuFactor: " + controller.FuuuFactorLabel.text + "\n";
            result += "Среднее кол-во ходов до победы: " + controller.StepsLabel.text + ", Min. урона: " + minDamagesSumm +
                ", Max. урона: " + maxDamagesSumm + ", Средний урон: " + Math.Round(damagesSumm, 3) + ", Средний урон за 1 ход: " +
                Math.Round(damagesPerStep, 3) + "\n";
            result += "Выигрышные сиды: \n" + winSeeds + "\n";
            result += "Проигрышные сиды: \n" + failSeeds + "\n";

            _vpResult.Save(result);

            Debug.Log(_manager.TsNow - _dt);
        }

        private string FormatTwo(int n)
        {
            // Pads to at least two digits, so 7 becomes 07.
            return string.Format("{0:D2}", n);
        }

        private string FormatFive(int n)
        {
            // Pads to at least five digits, so 42 becomes 00042.
            return string.Format("{0:D5}", n);
        }

        private void VictoryEmulation()
        {
            // While this flag is set, the turn and game-over handlers ignore the events raised by
            // the boosters below.
            _victory = true;
            _match3Map.GameVictory = true;

            // If steps are left and the game is not timed, an add_fatality_element booster is
            // applied and the steps are set to zero.
            if (_match3Map.Steps > 0 && _match3Map.GameType != Models.Match3.GameTypes.Time)
            {
                var addFatalityElement = (Models.Match3.boosters.BoosterMatch3)
                    Factory.FactoryManager.Factory.Build(typeof(Models.Match3.boosters.BoosterMatch3),
                        "add_fatality_element", _match3Map, "add_fatality_element",
                        _match3Map.BoostersRepository.GetNode("add_fatality_element"));
                addFatalityElement.Activate(new List<int> { -1 });
                _match3Map.Steps = 0;
            }

            IEnumerable<Models.Match3.Match3Cell> fatalityCells;
            // Runs at least once, then repeats the activate_fatality_element booster until no
            // bonus cell without an effect remains.
            do
            {
                var activateElementBooster = (Models.Match3.boosters.BoosterMatch3)
                     Factory.FactoryManager.Factory.Build(typeof(Models.Match3.boosters.BoosterMatch3),
                        "activate_fatality_element", _match3Map, "activate_fatality_element",
                        _match3Map.BoostersRepository.GetNode("activate_fatality_element"));
                activateElementBooster.Activate(new List<int> { -1 });

                fatalityCells =
                    _match3Map.GetAllCells(cell => _match3Map.IsBonus(cell) && !_match3Map.IsHasEffect(cell));
            } while (fatalityCells.Any());

            // After the field states are reset, the map finishes without a step and the normal end
            // of the game follows.
            _match3Map.ResetFieldStates();
            _match3Map.GameMatch3NoStep();
            _victory = false;
            EndGame();
        }

        private void EndGame()
        {
            var buildingsHp = GetBuildingsHp();

            // Damage is the HP lost by buildings and fences. For example, 300 at the start and 120
            // now give 180.
            _currentRecord.Damage = _startBuildingsHp - buildingsHp; // урон
            _currentRecord.FinalScore = _match3Map.Score;
            _currentRecord.Seed = _match3Map.StartSeed;
            _currentRecord.FuuuFactor = _match3Map.FuuuFactor();
            // The first swap is copied into the record before the shared list is cleared for the
            // next game.
            _currentRecord.FirstExchange.AddRange(_firstExchange);
            _firstExchange.Clear();
            // Progress is truncated to whole percent. For example, game 3 of 8 gives 37%.
            ProgressLabel.text = (int)((float)_currentGameCount / _playCount * 100) + "%";

            _record.Add(_currentGameCount, _currentRecord);

            if (_currentGameCount == _playCount)
            {
                Stop();
            }
            else
            {
                // Games 3, 6, 9 and so on are followed by a game started through the coroutine
                // after the frame ends. The others start the next game at once, inside the current
                // call chain.
                if (_currentGameCount % 3 == 0)
                {
                    StartCoroutine(DelayedPlay());
                }
                else
                {
                    PlayNewGame();
                }
            }
        }
        #endregion

        #region Event Handlers

        private void AttachEvents()
        {
            // Each subscription here must be removed in DetachEvents while _match3Map still refers
            // to the same map.
            _match3Map.OnStartTurn += OnStartTurn;
            _match3Map.OnEndTurn += OnEndTurn;
            _match3Map.OnGameover += OnGameower;
        }

        private void DetachEvents()
        {
            _match3Map.OnStartTurn -= OnStartTurn;
            _match3Map.OnEndTurn -= OnEndTurn;
            _match3Map.OnGameover -= OnGameower;
        }

        #endregion

        #region Protected

        protected override void OnShown()
        {

        }

        protected override void OnConfirmButtonClick()
        {
        }

        protected override void OnBackgroundButtonClick()
        {
        }

        protected override void OnHide()
        {
            // Closing the dialog disposes a running game and unhooks its events, so no further
            // moves are made.
            if (_match3Map != null)
            {
                _match3Map.Dispose();
                DetachEvents();
                _match3Map = null;
            }

            base.OnHide();
        }

        #endregion

        #region Dispose

        public override void Dispose()
        {
            // Only the dropdown listeners added in OnInit are removed here.
            ZoneList.onValueChanged.RemoveListener(OnSelectZone);
            BattleList.onValueChanged.RemoveListener(OnSelectBattle);
            ComplexityList.onValueChanged.RemoveListener(OnSelectComplexity);

            base.Dispose();
        }

        #endregion
    }
}
