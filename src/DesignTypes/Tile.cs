/*
 * Serializable grid tile with enabled and occupied flags, whose coordinates can be written only
 * through SetPosition.
 */
using UnityEngine;

namespace DesignTypes
{
	[System.Serializable]
	public class Tile
	{
		/// <summary>
		/// Private but marked so Unity still serializes them.
		/// </summary>
		[SerializeField] private int _x;
		[SerializeField] private int _y;

		public bool enabled;
		public bool occupied;

		public int x
		{
			get { return _x; }
		}
		
		public int y
		{
			get { return _y; }
		}
		
		public void SetPosition(int x, int y)
		{
			_x = x;
			_y = y;
		}
		
	}
}
