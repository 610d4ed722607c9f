using System.Collections.Generic;
using System.Linq;
using Assets.Core.Models.Randoms;
using UnityEngine;

namespace Assets.Core.Models.Match3 
{
	/// <summary>
	/// Picks a key with probability proportional to its weight, using cumulative sums. For example,
	/// weights 2 and 3 give thresholds 2 and 5.
	/// </summary>
	class WeghtProbability 
	{
		private readonly SinRandomModel _random;
		private Dictionary<object, int> _contentWeight;
		private readonly Dictionary<object, int> _contentRandoms;
		
		public WeghtProbability(SinRandomModel random = null)
		{
			_random = random;
			_contentWeight = new Dictionary<object, int>();
			_contentRandoms = new Dictionary<object, int>();
		}
		
		public object GetRandom()
		{
			// Dictionary enumeration order sets which key owns which range. The roll runs from 0 up
			// to the total, not including it, so a key owns the rolls from the previous threshold up
			// to its own, not including it; null is returned only when no weights exist.
			var maxWeight = _contentWeight.Values.Sum();
			var randomValue = _random != null ? _random.FromRange(maxWeight) : Random.Range(0, maxWeight);
			foreach (var kvp in _contentRandoms)
			{
				if (kvp.Value > randomValue) return kvp.Key;
			}
			return null;
		}
		
		public void AddWeight(object name, int weight)
		{
			if (!_contentWeight.ContainsKey(name))
			{
				_contentWeight.Add(name, weight);
			}
			else
			{
				_contentWeight[name] = weight;
			}
			UpdateRandoms();
		}

		public void RemoveWeight(object name)
		{
			if (_contentWeight.ContainsKey(name))
			{
				_contentWeight.Remove(name);
			}
			UpdateRandoms();
		}

		private void UpdateRandoms()
		{
			_contentRandoms.Clear();
			var currWeight = 0;
			foreach (var item in _contentWeight)
			{
				currWeight += item.Value;
				_contentRandoms.Add(item.Key, currWeight);
			}			
		}
	}
}
