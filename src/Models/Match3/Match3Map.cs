/*
 * Holds the match-3 board as a flat array of 64 cells, addressed by id = row * Width + col through
 * KeysMassive, together with the battle's tasks, score and boosters. Subclasses supply Create,
 * ProcessingActions and GameMatch3NoStep. Within a turn, FindChains finds lines, Harvesting scores
 * and clears them, and ShiftDownMapIteration refills the gaps. Each cell and element carries
 * StartTime clocks that order the recorded actions. SetMaxTimeAllCells moves every clock to the
 * latest one so the next phase starts after the current one. The constructor links the cells and
 * runs the tuner's first pass, and CreateElements fills the board and runs the second pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Models.Match3.boosters;
using Assets.Core.Models.Match3.elements;
using Assets.Core.Models.Match3.elements.behaviours.bonus;
using Assets.Core.Models.Match3.elements.behaviours.building;
using Assets.Core.Models.Match3.elements.behaviours.simple;
using Assets.Core.Models.Match3.tasks;
using Assets.Core.Models.Match3.tasks.behaviours;
using Assets.Core.Models.Match3View;
using Assets.Core.Models.PvEMaps.zones.battles;
using Assets.Core.Models.Randoms;
using Assets.game.match3.model.skinnerBox;
using UnityEngine;

namespace Assets.Core.Models.Match3
{
    /// <summary>
    /// The board: an 8x8 grid of cells (id = row * Width + col, row 0 on top), the battle's rules and
    /// tasks, and the board rules that a turn runs through: lines, harvesting, falling and refilling.
    /// </summary>
    public abstract class Match3Map : IEnumerable<Match3Cell>
    {
        /// <summary>
        /// With Width 8, cell id 19 is row 2, col 3 (2 * 8 + 3); At, AddLines and the constructor
        /// all rely on this layout.
        /// </summary>
        public const int Width = 8;
        public const int Height = 8;

        /// <summary>
        /// Maps (row, col) to a cell id, so KeysMassive[2, 3] holds 19. The array reference is
        /// readonly but its entries are public and writable, and every row/column lookup here goes
        /// through it.
        /// </summary>
        public readonly int[,] KeysMassive = new int[Height, Width];
        /// <summary>
        /// Filled by the constructor with one ElementTask per battle task; CountTask raises their
        /// Count and FuuuFactor compares Count with Value.
        /// </summary>
        public readonly List<TaskBase> Tasks = new List<TaskBase>();

        public GameTypes GameType;
        public int Steps;
        public int SpentSteps;
        /// <summary>
        /// Seconds left in a Time game; RunTime lowers it by one each second.
        /// </summary>
        public int TimeLimit;
        public int Score;
        public bool GameVictory;
        public bool IsUsedFreeBooster;
        public int CountUsedPayAddMovesBooster;
        /// <summary>
        /// Cap on dropdown items: NextSpawnId adds the dropdown tasks' Count to the items on the
        /// field and spawns only while the sum stays below this.
        /// </summary>
        public int MaxDropdown;
        /// <summary>
        /// Damage each harvested chain deals to an adjacent building; the constructor reads it from
        /// the "damage_modifier" setting, with a default of 1.
        /// </summary>
        public int GlobalDamageModifer;
        public int Cell1;
        public int Cell2;
        /// <summary>
        /// CheckGameover calls both delegates without a null check, so they must be assigned before
        /// the first turn ends or the timer runs out.
        /// </summary>
        public Func<Match3Map, bool> VictoryCondition;
        public Func<Match3Map, bool> GameOverCondition;

        /// <summary>
        /// Listener hooks; Dispose sets every one of them to null.
        /// </summary>
        public Action OnCreate;
        public Action<int> OnStartTurn;
        public Action OnEndTurn;
        public Action<bool> OnGameover;
        public Action<Match3MapActionsRecord> OnShowIterationsRecord;
        public Action<int, int, int, string> OnExchange;
        public Action OnChangeSteps;

        protected bool _created;
        protected string _complexityId;
        protected SkinnerBox _skinnerBox;
        /// <summary>
        /// NextSpawnId drops an item only once _dropdownSteps has reached this threshold. It then
        /// resets _dropdownSteps to 0.
        /// </summary>
        protected int _dropdownStepsTrigger;
        protected int _maxDropdownOnField;
        protected int _dropdownSteps;
        /// <summary>
        /// Multiplies chain points; it starts at 1 and rises by one after each Harvesting pass that
        /// found a chain, so a cascade pass scores more than the pass before it.
        /// </summary>
        protected int _scoreModifier = 1;
        /// <summary>
        /// Raised once for every chain Harvesting clears.
        /// </summary>
        protected int _chainsCount;

        /// <summary>
        /// Index equals cell id; the indexer, the enumerator and all board scans read this array in
        /// id order, top row first.
        /// </summary>
        private readonly Match3Cell[] _cells = new Match3Cell[Width * Height];
        /// <summary>
        /// TuneMapFirstPass runs at the end of the constructor, TuneMapSecondPass at the end of
        /// CreateElements.
        /// </summary>
        private readonly Match3MapTuner _tuner = new Match3MapTuner();
        /// <summary>
        /// Hosts the coroutine that counts down time games.
        /// </summary>
        private readonly MonoBehaviour _behaviour;
        private readonly List<StateOnCooldownBooster> _boosters = new List<StateOnCooldownBooster>();
        /// <summary>
        /// Element counts by id, rebuilt by UpdateElementsCount; NextSpawnId also bumps the
        /// "dropdown" entry when it spawns one.
        /// </summary>
        private readonly Dictionary<string, int> _elementsCount = new Dictionary<string, int>();
        /// <summary>
        /// Entries look like "action:3,4", one per AddActionInGameLog call.
        /// </summary>
        private readonly List<string> _gameLog = new List<string>();
        /// <summary>
        /// Keeps StartGameOnTime from starting a second countdown while one is running.
        /// </summary>
        private bool _timerRunning;

        /// <summary>
        /// Order matters: all cells are built and registered before any is linked, the record and
        /// generator exist before the tuner runs, and the tuner's first pass comes last, once tasks
        /// and settings are in place.
        /// </summary>
        protected Match3Map(GameTypes battleType, Manager.GameManager gameManager, BattleView battleView,
            SinRandomModel random, MonoBehaviour behaviour, IList<int> stars, bool visually, bool isTutorial)
        {
            BattleType = battleType;
            GameManager = gameManager;
            BattleView = battleView;
            SinRandom = random;
            // The seed is captured before anything draws from the random model.
            StartSeed = random.Seed;
            _behaviour = behaviour;
            Visually = visually;
            IsTutorialActive = isTutorial;
            for (var row = 0; row < Height; row++)
                for (var col = 0; col < Width; col++)
                {
                    KeysMassive[row, col] = row * Width + col;
                    _cells[row * Width + col] = new Match3Cell(this, row * Width + col, row, col);
                }
            // Linking runs only after the whole array is filled, so each cell is linked against a
            // complete board.
            foreach (var cell in _cells) cell.Link(this);
            Record = new Match3MapActionsRecord(this);
            ElementsGenerator = new ElementsGenerator(this);
            foreach (var task in battleView.Tasks)
                Tasks.Add(new ElementTask {Type = task.Type, ElementId = task.ElementId, Value = task.Value});
            BoostersRepository = gameManager.References.Boosters;
            Effects = gameManager.References.Effects;
            Match3Repository = gameManager.References.Match3Settings;
            GlobalDamageModifer = Match3Repository.GetInt("damage_modifier", 1);
            // The complexity defaults to the first key of BattleComplexitiesView, and
            // SetComplexity can replace it later. An empty dictionary makes First throw.
            _complexityId = gameManager.References.BattleComplexitiesView.Keys.First();
            _tuner.TuneMapFirstPass(this);
        }

        public Manager.GameManager GameManager { get; private set; }
        public BattleView BattleView { get; private set; }
        public GameTypes BattleType { get; private set; }
        public bool Visually { get; private set; }
        public bool IsTutorialActive { get; private set; }
        public SinRandomModel SinRandom { get; private set; }
        public int StartSeed { get; private set; }
        public Match3MapActionsRecord Record { get; private set; }
        public ElementsGenerator ElementsGenerator { get; private set; }
        public Dictionary<string, object> BoostersRepository { get; private set; }
        public Dictionary<string, object> Effects { get; private set; }
        public Dictionary<string, object> Match3Repository { get; private set; }

        /// <summary>
        /// Valid ids are 0 to 63; any other id throws IndexOutOfRangeException from the array.
        /// </summary>
        public Match3Cell this[int id]
        {
            get { return _cells[id]; }
        }

        public IEnumerator<Match3Cell> GetEnumerator()
        {
            // The array is cast to the generic interface to get a typed enumerator that walks the
            // cells in id order.
            return ((IEnumerable<Match3Cell>) _cells).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public abstract void Create();

        public abstract void GameMatch3NoStep();

        public abstract void ProcessingActions(int cell1, int cell2);

        public void SetComplexity(string complexityId)
        {
            _complexityId = complexityId;
        }

        /// <summary>
        /// Only the listener delegates are cleared; cells, tasks, boosters and a running timer
        /// coroutine are left as they are.
        /// </summary>
        public void Dispose()
        {
            OnCreate = null;
            OnStartTurn = null;
            OnEndTurn = null;
            OnGameover = null;
            OnShowIterationsRecord = null;
            OnExchange = null;
            OnChangeSteps = null;
        }

        public void AddScore(int points)
        {
            Score += points;
        }

        #region cells

        /// <summary>
        /// The query is deferred and runs when enumerated, so it reflects the board at that moment.
        /// </summary>
        public IEnumerable<Match3Cell> GetAllCells(Func<Match3Cell, bool> predicate)
        {
            return _cells.Where(predicate);
        }

        /// <summary>
        /// Lets two-argument checks such as IsTrigger, IsCompareId, IsCategoryOf or IsTypeOf serve
        /// as filters, with key passed as their string.
        /// </summary>
        public IEnumerable<Match3Cell> GetAllCells(string key, Func<Match3Cell, string, bool> predicate)
        {
            return _cells.Where(cell => predicate(cell, key));
        }

        public bool NotEmpty(Match3Cell cell)
        {
            return !cell.IsEmpty;
        }

        public bool IsSimple(Match3Cell cell)
        {
            return cell.Element is Simple;
        }

        public bool IsBonus(Match3Cell cell)
        {
            return cell.Element is BonusElementBase;
        }

        /// <summary>The cell holds a dropdown item.</summary>
        public bool IsDropdown(Match3Cell cell)
        {
            return IsCategoryOf(cell, "item");
        }

        public bool IsCooldown(Match3Cell cell)
        {
            return cell.Element is DefenceBuilding;
        }

        public bool CanPrepare(Match3Cell cell)
        {
            // The && skips the cast whenever the element is not a DefenceBuilding, an empty cell
            // included.
            return IsCooldown(cell) && ((DefenceBuilding) cell.Element).CanPrepare;
        }

        /// <summary>A tower: the category "building".</summary>
        public bool IsBuilding(Match3Cell cell)
        {
            return IsCategoryOf(cell, "building");
        }

        /// <summary>Anything with hit points: towers, fences, chests, infects.</summary>
        public bool IsAnyBuilding(Match3Cell cell)
        {
            return cell.Element is BuildingElementBase;
        }

        public bool IsTrigger(Match3Cell cell, string id)
        {
            // A cell without a trigger gives false.
            return cell.Trigger != null && cell.Trigger.Id == id;
        }

        public bool IsCompareId(Match3Cell cell, string id)
        {
            return !cell.IsEmpty && cell.Element.Id == id;
        }

        public bool IsCategoryOf(Match3Cell cell, string category)
        {
            // Empty cells give false before Element is read; the same guard appears in
            // IsCompareId, IsTypeOf and IsHasEffect.
            return !cell.IsEmpty && cell.Element.Description.Category == category;
        }

        public bool IsTypeOf(Match3Cell cell, string type)
        {
            return !cell.IsEmpty && cell.Element.Description.Type == type;
        }

        public bool IsHasEffect(Match3Cell cell)
        {
            return !cell.IsEmpty && cell.Element.Effect != null;
        }

        /// <summary>Pieces and items fall and move, unless an effect holds them.</summary>
        public bool CanMove(Match3Cell cell)
        {
            return (IsSimple(cell) || IsBonus(cell) || IsDropdown(cell)) && !IsHasEffect(cell);
        }

        public bool CanSwitch(Match3Cell cell)
        {
            return CanMove(cell);
        }

        /// <summary>Pieces of a colour (simple or bonus) make lines.</summary>
        public bool CanChain(Match3Cell cell)
        {
            // FriendId acts as the colour that lines compare, and Harvesting reads its first
            // character; an element with a null or empty FriendId never chains.
            return (IsSimple(cell) || IsBonus(cell)) && !string.IsNullOrEmpty(cell.Element.Description.FriendId);
        }

        #endregion

        #region tasks and state

        public List<TaskBase> TasksExist(string type)
        {
            // Returns a new list on every call, which is empty when no task has that type.
            return Tasks.Where(task => task.Type == type).ToList();
        }

        /// <summary>An element of this id left the board: its tasks count it.</summary>
        internal void CountTask(string elementId)
        {
            // Only ElementTask entries count, and every one with a matching ElementId goes up by
            // one.
            foreach (var task in Tasks.OfType<ElementTask>().Where(task => task.ElementId == elementId)) task.Count++;
        }

        /// <summary>The whole percent of the tasks' goals reached.</summary>
        public int FuuuFactor()
        {
            // Example: Values 10 and 5 with Counts 12 and 2 give min sums of 10 + 2 = 12, and 100
            // * 12 / 15 = 80. Over-fulfilled tasks are capped and the integer division truncates.
            // With no tasks, or goals summing to 0, the result is 0.
            var goal = Tasks.Sum(task => task.Value);
            return goal == 0 ? 0 : 100 * Tasks.Sum(task => Math.Min(task.Count, task.Value)) / goal;
        }

        public void ChangeElementInRecord(int uniqueId, ElementBase element)
        {
            // Every recorded action whose element has this UniqueId is pointed at the new element.
            foreach (var record in Record.Where(record => record.Element != null && record.Element.UniqueId == uniqueId))
                record.Element = element;
        }

        public void AddActionInGameLog(string action, int[] cells)
        {
            _gameLog.Add(action + ":" + string.Join(",", cells));
        }

        private IEnumerable<ElementBase> Elements()
        {
            return _cells.Where(NotEmpty).Select(cell => cell.Element);
        }

        public void SetTimeAllCells(float time)
        {
            foreach (var cell in _cells)
            {
                // All three cell clocks take the time; the element clock is set only when the cell
                // holds an element.
                cell.StartTime = cell.CreateTime = cell.SendTime = time;
                if (!cell.IsEmpty) cell.Element.StartTime = time;
            }
        }

        /// <summary>Every clock moves on to the latest one, so the next phase starts after all that went before.</summary>
        public void SetMaxTimeAllCells()
        {
            SetTimeAllCells(MaxTime());
        }

        public float MaxTime()
        {
            // Starting at 0 makes 0 the floor of the result.
            var time = 0f;
            foreach (var cell in _cells)
            {
                time = Mathf.Max(time, cell.StartTime);
                if (!cell.IsEmpty) time = Mathf.Max(time, cell.Element.StartTime);
            }
            return time;
        }

        public void ResetSpeed()
        {
            foreach (var element in Elements()) element.Speed = 0;
        }

        /// <summary>Counts the elements on the board by id.</summary>
        public void UpdateElementsCount()
        {
            // Clearing first drops ids whose elements have left the board.
            _elementsCount.Clear();
            foreach (var element in Elements())
            {
                int count;
                // TryGetValue leaves count at 0 for an id not yet seen.
                _elementsCount.TryGetValue(element.Id, out count);
                _elementsCount[element.Id] = count + 1;
            }
        }

        public void UncheckNew()
        {
            foreach (var element in Elements())
            {
                element.IsNew = false;
                element.Modified = false;
            }
        }

        public void UncheckHarvested()
        {
            foreach (var element in Elements()) element.IsHarvested = false;
        }

        /// <summary>A new turn: no building has been hit in it yet.</summary>
        public void ResetElementsState()
        {
            foreach (var building in Elements().OfType<BuildingElementBase>()) building.IsHit = false;
        }

        public void ResetFieldStates()
        {
            // Only the clocks are reset, all to 0.
            SetTimeAllCells(0);
        }

        #endregion

        #region game flow

        /// <summary>Time battles: a coroutine lowers TimeLimit each second until the time is out.</summary>
        public void StartGameOnTime()
        {
            // Only Time games start the countdown, and only when none is running.
            if (GameType != GameTypes.Time || _timerRunning) return;
            _timerRunning = true;
            _behaviour.StartCoroutine(RunTime());
        }

        private IEnumerator RunTime()
        {
            // If TimeLimit is already 0 or less, the loop never runs and the flag is cleared at
            // once. Otherwise CheckGameover runs on the tick that reaches 0.
            while (TimeLimit > 0)
            {
                yield return new WaitForSeconds(1);
                TimeLimit--;
                if (TimeLimit <= 0) CheckGameover();
            }
            _timerRunning = false;
        }

        public void CheckGameover()
        {
            // Victory is asked only once the game is over; if it is not over, the turn just ends.
            if (GameOverCondition(this))
            {
                if (OnGameover != null) OnGameover(VictoryCondition(this));
            }
            else if (OnEndTurn != null) OnEndTurn();
        }

        /// <summary>More steps (or time) after a game over: the game goes on.</summary>
        public void ContinueWithSteps(int amount, bool isTime)
        {
            // Extra time restarts the countdown, since _timerRunning went false when the previous
            // one ran out; extra steps are simply added. The game-over check runs either way.
            if (isTime)
            {
                TimeLimit += amount;
                StartGameOnTime();
            }
            else Steps += amount;
            CheckGameover();
        }

        /// <summary>
        /// 0: the cells are not neighbours; 1: one of them can't move or switch; 2: the swap makes no
        /// line; 3: it does. Sets the direction from c1 to c2.
        /// </summary>
        public int CheckProcessAvailable(Match3Cell c1, Match3Cell c2, ref string direction)
        {
            // FirstOrDefault yields a default pair with a null Value when c2 is not a cross
            // neighbour, which gives 0.
            var link = c1.GetCrossLinks().FirstOrDefault(pair => pair.Value == c2);
            if (link.Value == null) return 0;
            // The direction is written only for neighbours: a cell to the right gives "Right". On
            // result 0 the caller's value stays as it was.
            direction = link.Key.ToString();
            if (!CanMove(c1) || !CanSwitch(c1) || !CanMove(c2) || !CanSwitch(c2)) return 1;
            // A trial swap: InLine checks only lines through the two moved cells, and the second
            // Exchange restores the board.
            Match3Cell.Exchange(c1, c2);
            var made = InLine(new[] {c1, c2});
            Match3Cell.Exchange(c1, c2);
            return made ? 3 : 2;
        }

        /// <summary>Every swap that makes a line, once for each piece of the swap that joins one.</summary>
        public List<ChainAvailable> CheckFieldAvailable()
        {
            var variants = new List<ChainAvailable>();
            foreach (var cell in _cells)
            {
                foreach (var link in cell.GetCrossLinks())
                {
                    var direction = string.Empty;
                    // Only Right and Down links are followed, so each neighbouring pair is tried
                    // once rather than from both sides.
                    if (link.Key != LinkDirection.Right && link.Key != LinkDirection.Down) continue;
                    if (CheckProcessAvailable(cell, link.Value, ref direction) != 3) continue;
                    Match3Cell.Exchange(cell, link.Value);
                    // Example: pieces swap between 10 and 11, and the piece from 10, now in 11,
                    // lines up with 12 and 13. Variant(10, 11, chain) gives CellFrom 10, CellTo 11
                    // and Cells [10, 12, 13].
                    foreach (var chain in FindChains())
                    {
                        if (chain.Contains(link.Value)) variants.Add(Variant(cell, link.Value, chain));
                        if (chain.Contains(cell)) variants.Add(Variant(link.Value, cell, chain));
                    }
                    Match3Cell.Exchange(cell, link.Value);
                }
            }
            return variants;
        }

        private static ChainAvailable Variant(Match3Cell from, Match3Cell to, List<Match3Cell> chain)
        {
            var cells = new List<int> {from.Id};
            // The target cell is replaced by the source, so Cells lists where the moving piece
            // starts plus the rest of the line.
            cells.AddRange(chain.Where(cell => cell != to).Select(cell => cell.Id));
            return new ChainAvailable {CellFrom = from.Id, CellTo = to.Id, Cells = cells};
        }

        /// <summary>Fills every empty cell with a piece that makes no line, then puts the battle's own elements.</summary>
        public void CreateElements()
        {
            foreach (var cell in _cells)
            {
                if (!cell.IsEmpty) continue;
                var blocked = new List<string>();
                // The pairs test two cells before, two cells after, and one on each side, across
                // the row and down the column. Each pair of one colour blocks that colour; pairs
                // that can't make a line add null.
                foreach (var pair in new[] {new[] {-1, -2}, new[] {1, 2}, new[] {-1, 1}})
                {
                    blocked.Add(LineColor(At(cell.Row, cell.Col + pair[0]), At(cell.Row, cell.Col + pair[1])));
                    blocked.Add(LineColor(At(cell.Row + pair[0], cell.Col), At(cell.Row + pair[1], cell.Col)));
                }
                string id;
                var tries = 0;
                // The loop draws at most 100 times; if every draw is blocked, the last one is
                // placed anyway.
                do id = ElementsGenerator.GetRandomSimple(); while (blocked.Contains(id) && ++tries < 100);
                cell.SetElement(id, Visually);
            }
            _tuner.TuneMapSecondPass(this);
        }

        /// <summary>The cell at that row and column, or null off the board.</summary>
        internal Match3Cell At(int row, int col)
        {
            // Rows or columns outside 0 to 7 give null, so callers can look past the edges without
            // a check.
            return row < 0 || col < 0 || row >= Height || col >= Width ? null : this[KeysMassive[row, col]];
        }

        /// <summary>The colour of two pieces that would make a line with a third of it.</summary>
        private string LineColor(Match3Cell first, Match3Cell second)
        {
            // Gives a colour only when both cells exist, can chain and share a FriendId.
            return first != null && second != null && CanChain(first) && CanChain(second) && first.Element.Description.FriendId == second.Element.Description.FriendId
                ? first.Element.Description.FriendId
                : null;
        }

        #endregion

        #region turn

        /// <summary>
        /// Lines: three or more chainable cells of one colour in a row or a column; crossing lines
        /// make one chain.
        /// </summary>
        private List<List<Match3Cell>> FindChains()
        {
            var lines = new List<List<Match3Cell>>();
            AddLines(lines, (row, col) => this[KeysMassive[row, col]]);
            // The column pass reuses AddLines with the lambda's arguments swapped, so outer walks
            // columns and inner walks rows. This covers the board because Width equals Height.
            AddLines(lines, (col, row) => this[KeysMassive[row, col]]);
            var chains = new List<List<Match3Cell>>();
            foreach (var line in lines)
            {
                var chain = line;
                // A new line takes in every chain it shares a cell with. Horizontal 10,11,12 and
                // vertical 3,11,19 share 11 and become one five-cell chain; Union keeps 11 once.
                foreach (var crossed in chains.Where(other => other.Intersect(line).Any()).ToList())
                {
                    chains.Remove(crossed);
                    chain = chain.Union(crossed).ToList();
                }
                chains.Add(chain);
            }
            return chains;
        }

        /// <summary>True when one of the cells stands in a line.</summary>
        internal bool InLine(IEnumerable<Match3Cell> cells)
        {
            return FindChains().Any(chain => chain.Intersect(cells).Any());
        }

        private void AddLines(List<List<Match3Cell>> lines, Func<int, int, Match3Cell> at)
        {
            for (var outer = 0; outer < Height; outer++)
            {
                var run = new List<Match3Cell>();
                // inner runs one past the edge with a null cell so a run that ends at the row's
                // end is still closed and kept. For example, red, red, red, green saves the red
                // run at green and starts a new run with green.
                for (var inner = 0; inner <= Width; inner++)
                {
                    var cell = inner < Width ? at(outer, inner) : null;
                    var chains = cell != null && CanChain(cell);
                    // Cells in a run are chainable and so never empty, which keeps run[0].Element
                    // readable.
                    if (chains && run.Count > 0 && run[0].Element.Description.FriendId == cell.Element.Description.FriendId)
                    {
                        run.Add(cell);
                        continue;
                    }
                    if (run.Count >= 3) lines.Add(run);
                    run = chains ? new List<Match3Cell> {cell} : new List<Match3Cell>();
                }
            }
        }

        private static string ChainShape(List<Match3Cell> chain)
        {
            // A chain spanning more than one row and more than one column is a crossing. A
            // straight chain of 3 is "three", 4 is "four", and any longer one, 6 included, is
            // "five".
            if (chain.Select(cell => cell.Row).Distinct().Count() > 1 && chain.Select(cell => cell.Col).Distinct().Count() > 1)
                return "cross";
            return chain.Count == 3 ? "three" : chain.Count == 4 ? "four" : "five";
        }

        /// <summary>
        /// Clears every chain: each scores the points of its shape times the score modifier, and each
        /// building beside it takes one hit. Cascades score more. True when a chain was found.
        /// </summary>
        public bool Harvesting()
        {
            // Every chain is scored and its buildings hit before any cell is cleared, so later
            // chains in the loop still see their cells filled.
            var chains = FindChains();
            var scores = GameManager.References.ScoresView;
            foreach (var chain in chains)
            {
                // The line goes once its last piece is in place.
                var time = chain.Max(cell => Mathf.Max(cell.StartTime, cell.Element.StartTime));
                foreach (var cell in chain) cell.Element.StartTime = time;
                var shape = ChainShape(chain);
                // The scoring cell is picked among pieces not held by an effect, falling back to
                // the whole chain. With five candidates it is index 2.
                var pieces = chain.Where(cell => !IsHasEffect(cell)).ToList();
                if (pieces.Count == 0) pieces = chain;
                var center = pieces[pieces.Count / 2];
                // On the pass right after one that found chains, the modifier is one higher, so
                // the same shape scores more.
                var points = scores.GetPoints(shape) * _scoreModifier;
                center.Element.AddScore(ActionType.Destroy, new ScoreRecord
                {
                    Type = shape,
                    CellId = center.Id,
                    Color = scores.GetColor(center.Element.Description.FriendId[0].ToString()),
                    Points = points,
                    Shift = center.Element.Center
                });
                AddScore(points);
                _chainsCount++;
                // Neighbours of every chain cell are gathered and de-duplicated, so a building
                // beside two cells of the chain takes one hit. IsHarvested then keeps it from
                // taking a second hit from another chain until UncheckHarvested clears the flag.
                foreach (var building in chain.SelectMany(cell => cell.GetCrossLinks().Values).Where(IsAnyBuilding).Distinct().ToList())
                {
                    // An earlier hit in this pass may have emptied the cell.
                    if (building.IsEmpty || building.Element.IsHarvested) continue;
                    building.Element.IsHarvested = true;
                    // The hit is timed no earlier than the line itself.
                    building.Element.StartTime = Mathf.Max(building.Element.StartTime, time);
                    HitCell(building, GlobalDamageModifer);
                }
            }
            foreach (var chain in chains)
            {
                // Each cell cleared gets the ids of its whole chain.
                var ids = chain.Select(cell => cell.Id).ToArray();
                foreach (var cell in chain.Where(NotEmpty))
                {
                    // A cell held by an effect loses the effect and keeps its element.
                    if (IsHasEffect(cell)) cell.Element.WearEffect();
                    else Smash(cell, ids);
                }
            }
            if (chains.Count > 0) _scoreModifier++;
            return chains.Count > 0;
        }

        /// <summary>
        /// A hit on a cell (a bonus's line, a booster): an effect wears first, a building loses hit
        /// points, any other destroyable element goes (a bonus fires).
        /// </summary>
        internal void HitCell(Match3Cell cell, int damage)
        {
            // Checks run in order: effect, then building, then destroyable. An element with an
            // effect loses only the effect, even if it is a building.
            if (IsHasEffect(cell)) cell.Element.WearEffect();
            else if (IsAnyBuilding(cell)) ((BuildingElementBase) cell.Element).Damage(damage);
            else if (cell.IsDestroyable()) Smash(cell, null);
        }

        private void Smash(Match3Cell cell, int[] cells)
        {
            // The element's time is read before ClearElement empties the cell, so the trigger is
            // cleared at that time.
            var start = cell.Element.StartTime;
            cell.ClearElement(cells, Visually, string.Empty, true);
            cell.ClearTrigger(start);
        }

        /// <summary>
        /// Moves pieces down into empty cells (through teleports), fills creators from the generator,
        /// collects dropdown items that reach an exit and slides pieces under elements that can't
        /// move. True when nothing moved.
        /// </summary>
        public bool ShiftDownMapIteration()
        {
            var moved = false;
            bool step;
            do
            {
                step = false;
                // Rows run bottom to top, so a gap climbs a whole column in one sweep: the cell
                // that just gave its piece is filled from above on the next row up.
                for (var row = Height - 1; row >= 0; row--)
                {
                    for (var col = 0; col < Width; col++)
                    {
                        var cell = this[KeysMassive[row, col]];
                        if (!cell.IsEmpty)
                        {
                            // A filled cell matters only when it is a dropdown exit holding a
                            // dropdown item; the item is collected, and that counts as movement.
                            if (!cell.IsDropdown || !IsDropdown(cell)) continue;
                            cell.ClearElement(null, Visually, string.Empty, false);
                            step = true;
                            continue;
                        }
                        // Order for an empty cell: fall from above, then a teleport whose exit is
                        // this cell, then a creator spawn. Otherwise the cell stays empty this
                        // sweep.
                        var above = At(row - 1, col);
                        Match3Cell teleport;
                        if (above != null && CanMove(above))
                        {
                            Record.RecordSorting(above.Element, cell.Id, above.Id, LinkDirection.Up);
                            Match3Cell.Exchange(above, cell);
                        }
                        else if ((teleport = _cells.FirstOrDefault(other => other.TeleportOut == cell && CanMove(other))) != null)
                        {
                            Record.RecordTeleport(teleport.Element, cell.Id, teleport.Id);
                            Match3Cell.Exchange(teleport, cell);
                        }
                        else if (cell.IsCreator)
                        {
                            // The spawn id comes from NextSpawnId, which may hand out a dropdown
                            // item.
                            var element = cell.SetElement(NextSpawnId(), false);
                            Record.RecordSorting(element, cell.Id, cell.Id, LinkDirection.Up, true);
                        }
                        else continue;
                        step = true;
                    }
                }
                // Diagonal slides are tried only after a sweep with no straight moves, and the
                // loop goes on until neither moves anything.
                if (!step) step = Slide();
                moved |= step;
            } while (step);
            // A board that was settled from the start returns true; any move, spawn, collection or
            // slide returns false.
            return !moved;
        }

        /// <summary>
        /// Once nothing falls straight, the uppermost empty cell under an element that can't move
        /// takes a movable piece from up-left or up-right. True when a piece slid.
        /// </summary>
        private bool Slide()
        {
            // Cells are visited in id order, top row first, so the uppermost gap is filled first.
            // Left is tried before right, and only one piece slides per call.
            foreach (var cell in _cells.Where(cell => cell.IsEmpty))
            {
                var above = At(cell.Row - 1, cell.Col);
                // A gap under a movable piece is left alone, since straight falling will fill it.
                if (above == null || above.IsEmpty || CanMove(above)) continue;
                foreach (var side in new[] {LinkDirection.Left, LinkDirection.Right})
                {
                    var from = At(cell.Row - 1, cell.Col + (side == LinkDirection.Left ? -1 : 1));
                    if (from == null || !CanMove(from)) continue;
                    Record.RecordSorting(from.Element, cell.Id, from.Id, side);
                    Match3Cell.Exchange(from, cell);
                    return true;
                }
            }
            return false;
        }

        /// <summary>A DropDown game drops a new item once enough steps passed and fewer than its goal are out.</summary>
        private string NextSpawnId()
        {
            int onField;
            _elementsCount.TryGetValue("dropdown", out onField);
            // Example: with a trigger of 3, 3 steps passed, 1 item out of a field cap of 2, and
            // task counts of 4, the sum 4 + 1 is below a MaxDropdown of 6, so an item drops.
            if (GameType == GameTypes.DropDown && _dropdownSteps >= _dropdownStepsTrigger && onField < _maxDropdownOnField
                && TasksExist("dropdown").Sum(task => task.Count) + onField < MaxDropdown)
            {
                _dropdownSteps = 0;
                // The count is raised at once so another creator in the same sweep sees the new
                // item.
                _elementsCount["dropdown"] = onField + 1;
                return "dropdown";
            }
            return ElementsGenerator.GetRandomSimple();
        }

        /// <summary>prepared false: cooldowns count down; true: prepared buildings restore a hit point.</summary>
        public void ProcessCooldownInElement(bool prepared)
        {
            // The buildings are gathered into a list before any cooldown runs; only those whose
            // IsPrepared equals the argument are processed.
            foreach (var building in GetAllCells(IsCooldown).Select(cell => (DefenceBuilding) cell.Element).ToList())
                if (building.IsPrepared == prepared) building.ProcessCooldown();
        }

        #endregion

        #region boosters

        internal void AddBooster(StateOnCooldownBooster booster)
        {
            _boosters.Add(booster);
        }

        /// <summary>Each running booster acts on a cascade iteration; the special pass skips those that ignore it.</summary>
        public void ProcessBoostersIteration(bool isSpecial)
        {
            // The loop walks a copy, so a change to the list during an iteration does not break
            // it.
            foreach (var booster in _boosters.ToList())
                if (!isSpecial || !booster.IgnoreSpecialCycle) booster.ProcessIteration();
        }

        public void ProcessBoostersStep()
        {
            foreach (var booster in _boosters.ToList()) booster.ProcessStep();
        }

        /// <summary>Boosters still on act on the settled board; true when that emptied cells to refill.</summary>
        public bool ProcessBoostersAllSteps()
        {
            // Example: 2 empty cells before and 5 after give true. Only boosters whose State is
            // true act.
            var empty = GetAllCells(cell => cell.IsEmpty).Count();
            foreach (var booster in _boosters.Where(booster => booster.State).ToList()) booster.ProcessIteration();
            return GetAllCells(cell => cell.IsEmpty).Count() > empty;
        }

        public void ClearUsedBoosters()
        {
            // Boosters whose State is false are dropped; the others stay for later steps.
            _boosters.RemoveAll(booster => !booster.State);
        }

        #endregion
    }
}
