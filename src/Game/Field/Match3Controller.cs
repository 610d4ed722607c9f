/*
 * Links the field view to its virtual-player model through events. Init subscribes three handlers
 * to the model, and OnDestroy removes them. After an exchange with process 2 or 3, the model plays
 * the turn. Each record the model sends back is replayed in start-time order into the destroy,
 * damage and score events, then cleared. Finally the finish animation is raised before the model's
 * game-over check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Models.Match3;
using Assets.Core.Models.Match3.elements;
using Assets.Core.Models.Match3View;
using UnityEngine;

namespace Assets.Core.Game.Field
{
    /// <summary>
    /// The field view of a visual map: it has the map play the turn after an exchange, shows each
    /// record that the map hands it as its events, in start-time order, and then checks game over.
    /// </summary>
    public class Match3Controller : MonoBehaviour
    {
        public Transform Root;
        private Jubilation _jubilation;

        public event Action<ScoreRecord> OnScoreChanged;
        public event Action<int> OnGetDamage;
        public event Action OnFinishAnimation;
        public event Action OnVictoryAnimation;
        public event Action OnVictoryStartAnimation;
        public event Action<ElementBase> OnElementsDestroy;

        public Match3MapVirtualPlayer Model { get; private set; }

        public void Init(Manager.GameManager manager, Match3MapVirtualPlayer model)
        {
            Model = model;
            // Without a root set in the scene, effects go under this object's own transform.
            if (Root == null) Root = transform;
            _jubilation = new Jubilation(manager, this);
            // OnDestroy uses Model and _jubilation, so it relies on Init having run first.
            Model.OnExchange += OnExchange;
            Model.OnShowIterationsRecord += ShowRecord;
            Model.OnGameover += OnGameover;
        }

        private void OnExchange(int process, int cell1, int cell2, string interactionId)
        {
            // Exchanges with any other process value do nothing here.
            if (process == 2 || process == 3) Model.GameMatch3Vp();
        }

        private void ShowRecord(Match3MapActionsRecord record)
        {
            // OrderBy is stable, so actions with equal start times keep their record order. ToList
            // takes a copy before the record is cleared below.
            foreach (var action in record.OrderBy(action => action.StartTime).ToList())
            {
                if (action.Type == ActionType.Destroy && OnElementsDestroy != null) OnElementsDestroy(action.Element);
                if (action.Type == ActionType.GetDamage && OnGetDamage != null) OnGetDamage(action.Damage);
                List<ScoreRecord> scores;
                if (action.Element == null || !action.Element.Scores.TryGetValue(action.Type, out scores)) continue;
                // Removing the list after reading it means an element's scores for one action type
                // are raised once, even if that element appears in later actions of the same type.
                action.Element.Scores.Remove(action.Type);
                foreach (var score in scores)
                    if (OnScoreChanged != null) OnScoreChanged(score);
            }
            record.Clear();
            if (OnFinishAnimation != null) OnFinishAnimation();
            // The finish animation is raised before this check, so its listeners run before any
            // game-over events.
            Model.CheckGameover();
        }

        private void OnGameover(bool isVictory)
        {
            // A defeat raises nothing here; a victory raises the start event first, then the
            // victory event.
            if (!isVictory) return;
            if (OnVictoryStartAnimation != null) OnVictoryStartAnimation();
            if (OnVictoryAnimation != null) OnVictoryAnimation();
        }

        private void OnDestroy()
        {
            Model.OnExchange -= OnExchange;
            Model.OnShowIterationsRecord -= ShowRecord;
            Model.OnGameover -= OnGameover;
            _jubilation.Destroy();
        }
    }
}
