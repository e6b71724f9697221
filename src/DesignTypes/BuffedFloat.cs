using UnityEngine;
using System.Collections.Generic;

namespace DesignTypes
{
	// A float that combines it's original value, various buffs, and temporary buffs to find its final value.
	// Capable of having multiple objects buff itself at once.

	// Temporary buffs are not associated with an owner and must be removed manually or expire on their own.
	public class BuffedFloat
	{
		private struct Buff
		{
			public float time;
			public float timer;
			public float flatModifier;
			public float percentModifier;
		}
	
		public float baseValue;
		
		private List<Buff> temporaryBuffs = new List<Buff>();
		private Dictionary<GameObject, List<Buff>> buffs = new Dictionary<GameObject, List<Buff>>();
		
		public BuffedFloat(float baseVal)
		{
			baseValue = baseVal;
		}
		
		public float buffedValue
		{
			get
			{
				var flatBonus = 0f;
				var percentageBonus = 0f;

				foreach (var buff in temporaryBuffs)
				{
					flatBonus += buff.flatModifier;
					percentageBonus += buff.percentModifier;
				}
			
				foreach (var obj in buffs)
				{
					foreach (var buff in obj.Value)
					{
						flatBonus += buff.flatModifier;
						percentageBonus += buff.percentModifier;
					}
				}

				// Flat bonuses add to the base before the summed percents multiply, e.g. base 10,
				// flat 2, two 0.25 buffs give (10+2)*1.5 = 18.
				return (baseValue + flatBonus) * (1 + percentageBonus);
			}
		}
		
		// flat modifier is added BEFORE percent modifier! 
		public void AddBuff(float flatModifier, float percentModifier, GameObject owner)
		{
			// Each owner keeps a list, so one object can stack several buffs and drop them all at
			// once.
			if (buffs.ContainsKey(owner))
			{
				var list = buffs[owner];
				Buff buff;
				
				buff = new Buff();
				buff.flatModifier = flatModifier;
				buff.percentModifier = percentModifier;
				
				list.Add(buff);
			}
			else
			{
				var list = new List<Buff>();
				Buff buff;
				
				buff = new Buff();
				buff.flatModifier = flatModifier;
				buff.percentModifier = percentModifier;

				list.Add(buff);
				buffs[owner] = list;
			}
		}
		
		// Removes all the buffs associated with an owner
		public void RemoveBuffs(GameObject owner)
		{
			// Removing an owner with no buffs does nothing.
			buffs.Remove(owner);
		}
		
		// Temprorary buffs are given until they time out.  Useful for powerups that temporarily increase damage  for example.
		public void AddTemporaryBuff(float flatModifier, float percentModifier, float time)
		{
			Buff buff;
			
			buff = new Buff();
			buff.flatModifier = flatModifier;
			buff.percentModifier = percentModifier;

			// time is the lifetime in seconds; timer counts up from zero on each update.
			buff.time = time;
			buff.timer = 0f;

			temporaryBuffs.Add(buff);
		}
		
		public void ClearTemporaryBuffs()
		{
			temporaryBuffs.Clear();
		}
		
		/// <summary>
		/// Call once per frame, since the timers advance by Time.deltaTime each call.
		/// </summary>
		public void UpdateTemporaryBuffs()
		{
			for (var i = 0; i < temporaryBuffs.Count; ++i)
			{
				var buff = temporaryBuffs[i];
				buff.timer += Time.deltaTime;
				// Buff is a struct, so the changed copy must be written back or the timer never
				// advances.
				temporaryBuffs[i] = buff;
				if (buff.timer > buff.time)
				{
					temporaryBuffs.RemoveAt(i);
					// Step back so the item that slid into this slot after RemoveAt is not
					// skipped.
					--i;
				}
			}
		}
	}
}
