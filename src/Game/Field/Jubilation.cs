/*
 * Watches a match-3 field's events, gathers per-turn totals and, at each turn end, may play a
 * combo announcement sound and effect. During a turn it counts destroyed simple or bonus elements,
 * adds up damage and plays rising note sounds for chain scores. When the turn finishes, it maps
 * those totals to a combo tier, limits how often the same tier repeats, and then resets the
 * totals. The constructor subscribes the handlers and Destroy removes them, so Destroy must be
 * called before the field outlives this object.
 */
using System.Collections.Generic;
using Assets.Core.Game.Field.AnimationViews;
using Assets.Core.Manager;
using Assets.Core.Models.Match3;
using Assets.Core.Models.Match3.elements;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Core.Game.Field
{
    internal class Jubilation
    {
        /// <summary>
        /// Only scores whose Type is one of these play a note sound.
        /// </summary>
        private readonly List<string> _chains = new List<string> { "three", "four", "five", "cross" };
        private readonly GameObject _hudPoint;
        private int _chainsCounter;
        private int _count;
        private int _damageCounter, _incCounter;
        private Match3Controller _fieldView;
        private Assets.Core.Manager.GameManager _gameManager;
        private bool _isPvE;
        private bool _firstTurn;
        private bool _isVictory;
        private int _prevIndex = -1;
        private bool _prevGameover;
        private AudioClip _clip;
        private int _pvpDamageModifier;

        public Jubilation(Assets.Core.Manager.GameManager gameManager, Match3Controller fieldView)
        {
            _fieldView = fieldView;
            _isPvE = fieldView.Model.BattleType == GameTypes.PvEBattle;
            _gameManager = gameManager;
            _pvpDamageModifier = _fieldView.Model.GlobalDamageModifer;
            // A zero modifier becomes 1 so the division in GetIndexPvP never divides by zero.
            if (_pvpDamageModifier == 0)
                _pvpDamageModifier = 1;
            _fieldView.OnScoreChanged += ScoreChanged;
            _fieldView.OnGetDamage += OnGetDamage;
            _fieldView.OnFinishAnimation += FinishTurn;
            _fieldView.OnVictoryAnimation += VictoryTurnEnd;
            _fieldView.OnVictoryStartAnimation += VictoryTurnStart;
            _fieldView.OnElementsDestroy += DestroyElements;
        }

        public bool IsPlayFx { get; private set; }

        private void DestroyElements(ElementBase element)
        {
            if (element is Models.Match3.elements.behaviours.simple.Simple || element is Models.Match3.elements.behaviours.bonus.BonusElementBase)
                _incCounter++;
        }

        private void OnGetDamage(int damage)
        {
            _damageCounter += damage;
        }

        private void ScoreChanged(Models.Match3View.ScoreRecord score)
        {
            if (_chains.Contains(score.Type))
            {
                // The note number cycles from 1 to 9: counter 0 gives "destroy_note_1", 8 gives 9,
                // and 9 wraps back to 1. The counter restarts at each turn end.
                _gameManager.SoundManager.PlaySound("destroy_note_" + ((_chainsCounter%9) + 1));
                _chainsCounter++;
            }
        }

        /// <summary>
        /// PvE tiers by destroyed elements: under 12 gives -1 (none), 12–15 gives 0, 16–23 gives 1
        /// and 24 or more gives 3; for example, 20 gives tier 1.
        /// </summary>
        private int GetIndexPvE()
        {
            int index = -1;
            if (_incCounter >= 12 && _incCounter <= 15) //легкая
                index = 0;
            else if (_incCounter >= 16 && _incCounter <= 23) //средняя
                index = 1;
            else if (_incCounter >= 24) //слон
                index = 3;
            return index;
        }

        private int GetIndexPvP()
        {
            int index = -1;
            // Integer division scales damage by the battle modifier; for example, 25 damage with
            // modifier 2 gives 12, which is tier 4.
            int dmg = _damageCounter/_pvpDamageModifier;
            if (dmg >= 6 && dmg <= 11)
                index = 2;
            else if (dmg >= 12)
                index = 4;

            return index;
        }

        private void FinishTurn()
        {
            // Once the victory animation has ended (_prevGameover), turn ends are ignored unless a
            // victory is pending (_isVictory, from the victory animation's start).
            if (!_isVictory && _prevGameover)
                return;
            int index;
            if (_isPvE)
                index = GetIndexPvE();
            else
                index = GetIndexPvP();
            // A new tier shows at once. A repeat of the last tier, or no tier, advances _count,
            // which wraps after reaching 4. So one tier earned on five turns in a row shows on
            // turns 1 and 5 only.
            if(_prevIndex!=index && index!=-1)
            {
                _count = 0;
                _prevIndex = index;
            }else
            {
                _count++;
                if (_count > 3)
                    _count = 0;
            }

            if (_count != 0)
                index = -1;

            // In PvP the first processed turn end never announces, though the repeat state above
            // is still updated.
            if (!_isPvE && !_firstTurn)
            {
                index = -1;
                _firstTurn = true;
                
            }

            // Replay battles keep the counting but skip every announcement.
            if (index >= 0 && _fieldView.Model.BattleType != GameTypes.ReplayBattle)
            {
                // The tier picks the announcer entry; for example, tier 2 reads "combo_level_2".
                var annView = _gameManager.References.Match3View.AnnouncersView["combo_level_" + index];
                if (!string.IsNullOrEmpty(annView.SoundFx))
                    _gameManager.SoundManager.PlaySound(annView.SoundFx);
                if (!string.IsNullOrEmpty(annView.FxEffect))
                {
                    var cv = _gameManager.References.ContentViews[annView.FxEffect];

                    var hudObj = Resources.Load(cv.Prefab);
                    var fxObj = (GameObject)Object.Instantiate(hudObj, _fieldView.Root, false);
                    var anim = fxObj.GetComponent<AnimationView>();
                    anim.Init(_gameManager, null);
                    // IsPlayFx stays true until the effect raises OnCallDestroy and FinishPlayFx
                    // runs.
                    IsPlayFx = true;
                    anim.OnCallDestroy += FinishPlayFx;
                    anim.Play();
                }
            }

            // Clearing _isVictory here means that, once the victory animation has ended, later
            // turn ends return early.
            _chainsCounter = 0;
            _damageCounter = 0;
            _incCounter = 0;
            _isVictory = false;
        }

        /// <summary>
        /// Unsubscribes before destroying the effect so the handler is not kept on a destroyed
        /// object.
        /// </summary>
        private void FinishPlayFx(AnimationView sender)
        {
            sender.OnCallDestroy -= FinishPlayFx;
            Object.Destroy(sender.gameObject);
            IsPlayFx = false;
        }

        private void VictoryTurnEnd()
        {
            _prevGameover = true;
        }

        private void VictoryTurnStart()
        {
            _isVictory = true;
        }

        /// <summary>
        /// Removes all six subscriptions made in the constructor. An effect that is still playing
        /// keeps its own FinishPlayFx subscription.
        /// </summary>
        public void Destroy()
        {
            _fieldView.OnScoreChanged -= ScoreChanged;
            _fieldView.OnFinishAnimation -= FinishTurn;
            _fieldView.OnVictoryAnimation -= VictoryTurnEnd;
            _fieldView.OnVictoryStartAnimation -= VictoryTurnStart;
            _fieldView.OnGetDamage -= OnGetDamage;
            _fieldView.OnElementsDestroy -= DestroyElements;
            _fieldView = null;
            _gameManager = null;
        }
    }
}
