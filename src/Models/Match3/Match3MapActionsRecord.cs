/*
 * Builds an ordered timeline of board animations for a Match3Map. Each Record method appends one
 * ActionRecord with a start time and a duration, then moves forward the timers it depends on.
 * These timers are the element's StartTime and the StartTime, SendTime or CreateTime of map cells,
 * so the next action on the same element or cell begins after this one ends. Actions must
 * therefore be recorded in the order they happen. Cell timers are often raised with Mathf.Max,
 * which keeps overlapping actions from rewinding a cell.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Models.Match3.elements;
using Assets.Core.Models.Match3.modelParams;
using UnityEngine;

namespace Assets.Core.Models.Match3 {

	public class Match3MapActionsRecord: List<ActionRecord> {
		private readonly Match3Map _map;

		public Match3MapActionsRecord(Match3Map map) {
			_map = map;
		}

        #region get action

        /// <summary>
        /// Only visual boosters get an entry. A StartTime of -1 is replaced with _map.MaxTime();
        /// any other value is used as given.
        /// </summary>
        public void RecordBooster(BoosterParams param) {
			if (param.IsVisual) {
				Add(new ActionRecord {
					Type = param.Type,
					Booster = param.BoosterMatch3,
					StartTime = param.StartTime == -1 ? _map.MaxTime() : param.StartTime
				});
			}
		}

		/// <summary>
		/// Always recorded, with the same -1 rule. No element or cell timer moves, so later actions
		/// are not delayed by it.
		/// </summary>
		public void RecordInteraction(InteractionParams param)
		{
			Add(new ActionRecord
			{
				Type = param.Type,
				Interaction = param.Interaction,
				StartTime = param.StartTime == -1 ? _map.MaxTime() : param.StartTime
			});
		}

		public void RecordAction(ElementTargetParams param)
		{

		    var element = param.Element;
		    var type = param.Type;

		    // Damage takes no time on the timeline; other types last the element's
		    // ActivateDuration.
		    var isDmgType = type == ActionType.GetDamage;
		    var duration = isDmgType ? 0f : element.ActivateDuration;

		    var targetCell = param.TargetCellId;

		    var targetDelay = 0f;

            // With a target cell, the entry is delayed by the straight-line distance in cells
            // times 0.2. From col 0, row 0 to col 3, row 4 the distance is 5, so the delay is 1.0.
            if (targetCell != -1) {
                var thisElementCell = new Vector2(element.Cell.Col, element.Cell.Row);
                var toCell = new Vector2(_map[targetCell].Col, _map[targetCell].Row);

                var distance = (thisElementCell - toCell).magnitude;

                var flightTimeFromBorder = 0.2f;
                targetDelay = distance * flightTimeFromBorder;
            }



			Add(new ActionRecord
			{
				Type = type,
				Element = element,
				TypeForCells = param.TypeForCells,
				Cells = param.Cells,
				CellId = element.Cell.Id,
				Damage = param.Damage,
				CritDamage = param.CritDamage,
				Duration = duration,
				HideFx = param.HideFx,
				StartTime = element.StartTime + targetDelay
			});

		    // The end time leaves out targetDelay. Linked cells and param.Cells are only pushed
		    // later than their current StartTime, never earlier.
		    var endTime = element.StartTime + duration;

		    foreach (var cell in element.LinkedCells) {
                _map[cell].StartTime =  Mathf.Max(_map[cell].StartTime, endTime);
            }
		    element.StartTime = endTime;

            foreach (var cell in param.Cells) {
                _map[cell].StartTime = Mathf.Max(_map[cell].StartTime, endTime);
            }
		}

		/// <summary>
		/// With fromCreater, a new element spawns from creator cell keyFrom. Otherwise it waits
		/// until keyTo is free. Each wait zeroes Speed, so an Up move restarts from rest in
		/// GetElementDuration.
		/// </summary>
		public void RecordSorting(ElementBase moveElement, int keyTo, int keyFrom, LinkDirection direction, bool fromCreater = false)
		{
            
            var element = moveElement ?? _map[keyTo].Element;

            if (fromCreater)
            {
                // CreateTime is the earliest time this creator can emit. It is raised so a spawn
                // never starts while the target cell is still busy.
                if (_map[keyFrom].CreateTime < _map[keyTo].StartTime) {
                    _map[keyFrom].CreateTime = _map[keyTo].StartTime;
                }
                moveElement.StartTime = _map[keyFrom].CreateTime;
            }
            else
            {
                // Moves that are not Up also wait for the target's SendTime. keyFrom's StartTime
                // is moved to match the delayed start.
                if (direction != LinkDirection.Up && moveElement.StartTime < _map[keyTo].SendTime)
                {
                    moveElement.StartTime = _map[keyTo].SendTime;
					_map[keyFrom].StartTime = moveElement.StartTime;

				    moveElement.Speed = 0;
                }

                if (moveElement.StartTime < _map[keyTo].StartTime) {

                    moveElement.StartTime = _map[keyTo].StartTime;
					_map[keyFrom].StartTime = moveElement.StartTime;

					moveElement.Speed = 0;
				}
			}

			// A spawn has no source cell, so -1 makes GetElementDuration start it one row above
			// keyTo.
			var duration = GetElementDuration(keyTo, fromCreater ? -1 : keyFrom,  direction, element);

			Add(new ActionRecord
			    {
			        Type = ActionType.Move,
			        Element = element,
			        LinkDirection = direction,
			        MoveFromId = keyFrom,
			        MoveToId = keyTo,
			        CellId = keyTo,
				    FromCreater = fromCreater,
                    Cells = new List<int> { keyTo },
			        Duration = duration,
			        StartTime = moveElement.StartTime
			    });

            // SendTime gates the next non-Up move into keyTo (checked above). For a non-Up move it
            // is this move's start; for an Up move it is the arrival time.
            _map[keyTo].SendTime = direction != LinkDirection.Up ? moveElement.StartTime : moveElement.StartTime + duration;

			moveElement.StartTime += duration;
		    // Spawns from one creator are spaced 0.125 apart, for example at 1.0, 1.125 and 1.25.
		    if (fromCreater) {
		        _map[keyFrom].CreateTime += 0.125f;
		    }
		}

        public void RecordTeleport (ElementBase moveElement, int keyTo, int keyFrom) {
            if (moveElement.StartTime < _map[keyTo].StartTime) {

                moveElement.StartTime = _map[keyTo].StartTime;
                _map[keyFrom].StartTime = moveElement.StartTime;

                moveElement.Speed = 0;
            }

            // keyTo is passed as both ends, so the zero distance is counted as one cell.
            var duration = GetElementDuration(keyTo, keyTo, LinkDirection.Up, moveElement);

            Add(new ActionRecord
            {
                Type = ActionType.Teleport,
                Element = moveElement,				
                MoveFromId = keyFrom,
                MoveToId = keyTo,
                CellId = keyTo,
                Cells = new List<int> { keyTo },
                Duration = duration,
                StartTime = moveElement.StartTime
            });

            moveElement.StartTime += duration;
        }

		/// <summary>
		/// Returns the move's duration and leaves Speed at the value the next move starts from. Up
		/// moves accelerate from element.Speed. Other directions run at a fixed 8 cells per unit of
		/// time, so one cell takes 0.125.
		/// </summary>
		private float GetElementDuration(int keyTo, int keyFrom, LinkDirection direction, ElementBase element)
		{
			var speed = direction == LinkDirection.Up ? element.Speed : 8f;
            var acelerate = element.Acelerate;

            var fromCell = new Vector2((keyFrom == -1) ? _map[keyTo].Col : _map[keyFrom].Col, (keyFrom == -1) ? _map[keyTo].Row - 1 : _map[keyFrom].Row);
		    Vector2 toCell = new Vector2(_map[keyTo].Col, _map[keyTo].Row);

		    var d = (fromCell - toCell).magnitude;

		    if (d == 0) d = 1;

		    float duration;
		    if (direction == LinkDirection.Up)
		    {
		        // Solves d = v·t + a·t²/2 for t. With speed 0, acceleration 2 and d 1, t = √4/2 =
		        // 1, and the element leaves with speed 2.
		        duration = (Mathf.Sqrt(speed * speed + 2 * acelerate * d) - speed) / acelerate;
		        element.Speed = speed + acelerate * duration;
		    }
		    else
		    {
		        duration = d / speed;
		        element.Speed = speed;
		    }
			return duration;
		}

		/// <summary>
		/// Duration is the straight-line distance in cells divided by 7. The source's start is
		/// raised so arrival is not earlier than the target's StartTime, and the target then takes
		/// the arrival time.
		/// </summary>
		public void MoveFromTo(ElementBase element, int fromId, int toId) 
		{
			var distance = ((new Vector2(_map[fromId].Col, _map[fromId].Row) - new Vector2(_map[toId].Col, _map[toId].Row)).magnitude) / 7;

			if (_map[fromId].StartTime + distance < _map[toId].StartTime) _map[fromId].StartTime = _map[toId].StartTime;
			_map[toId].StartTime = _map[fromId].StartTime + distance;

			_map.Record.Add(new ActionRecord
			{
				Type = ActionType.Move,
				Element = element,
				MoveFromId = fromId,
				MoveToId = toId,
			    CellId = toId,
			    Cells = new List<int> {toId},
			    Duration = distance,
			    StartTime = _map[fromId].StartTime,
				SpecialMove = true
			});
		}

	    /// <summary>
	    /// The element, its cell and every Chain cell are set to the creation end time; this
	    /// overwrites the old value rather than taking the maximum.
	    /// </summary>
	    public void RecordElCreating(SetElementParams param)
	    {
            var duration = param.Element.CreateDuration;
            var startTime = param.Element.StartTime;

            Add(new ActionRecord
            {
				Type = ActionType.Create,
                Element = param.Element,
				CellId =  param.CellId,
                Cells = param.Element.Chain,
				TypeForCells = param.TypeForCells,
				Duration = duration,
				StartTime = startTime,
                AnimationEffect = param.AnimationEffect
            });

            param.Element.StartTime = startTime + duration;

            _map[param.CellId].StartTime = param.Element.StartTime;
		    foreach (var cell in param.Element.Chain) {
		        _map[cell].StartTime = param.Element.StartTime;
		    }
		}

        public void RecordEffectCreating(ElementEffectParams param)
        {

            var element = param.Element;
            var effect = param.Effect;
            var cellId = param.CellId;
            
            Add(new ActionRecord
            {
				Type = ActionType.CreateEffect,
                ElementEffect = effect,
                Element = element,
                CellId = cellId,
                Cells = new List<int>() {cellId},

                Duration = effect.CreateDuration,
				StartTime = element.StartTime
            });

		    element.StartTime += effect.CreateDuration;
		    param.Element.Cell.StartTime = element.StartTime;

        }

        public void RecordEffectDestroying(ElementEffectParams param)
        {
            var element = param.Element;
            var effect = param.Effect;
            var cellId = param.CellId;
            var actionEffect = param.ActionEffect;

            Add(new ActionRecord
            {
                Type = ActionType.DestroyEffect,
                ActionEffect = actionEffect,
                ElementEffect = effect,
                Element = element,
                CellId = cellId,
                Cells = new List<int>() { cellId },

                Duration = effect.DestroyDuration,
				StartTime = element.StartTime
            });

            element.StartTime += effect.DestroyDuration;
            param.Element.Cell.StartTime = element.StartTime;

        }

	    public void RecordElHarvesting(ClearElementParams param)
	    {
            var element = param.Element;

            var effect = param.Effect;

            // An effect of "nothing", or an element that is its cell's trigger, is removed with
            // zero duration.
            var isDmgEffect = effect == "nothing" || element.Cell.Trigger == element;
            var duration = isDmgEffect ? 0 : element.DestroyDuration;

            Add(new ActionRecord
            {
				Type = ActionType.Destroy,
                Element = element,
                AnimationEffect = effect,
                CellId = element.Cell.Id,
                Cells = param.Cells,
				TypeForCells = ActionType.Destroy,
                Duration = duration,
				StartTime = element.StartTime
            });

            // Only linked cells and the element move forward here; param.Cells keep their timers.
            var endTime = element.StartTime + duration;

            foreach (var cell in element.LinkedCells) {
                _map[cell].StartTime = Mathf.Max(_map[cell].StartTime, endTime);
            }
            element.StartTime = endTime;
        }

        public void RecordPreparing(ElementBase element, string effect = "")
        {
            Add(new ActionRecord
            {
                Type = ActionType.Preparing,
                Element = element,
                AnimationEffect = effect,
                CellId = element.Cell.Id,
                Cells = new List<int> { element.Cell.Id },

                Duration = element.PreparingDuration,
				StartTime = element.StartTime
            });

            element.StartTime += element.PreparingDuration;
            element.Cell.StartTime = element.StartTime;
        }

		#endregion

	}
}
