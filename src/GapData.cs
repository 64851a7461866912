using UnityEngine;

/*
 * Struct to hold information about a gap in a path
 */
public struct GapData{
	/// <summary>
	/// Where along the path the obstacle was struck.
	/// </summary>
	public Vector2 intersection;	// The point of the path that hit the obstacle
	/// <summary>
	/// Only meaningful when the gap did not come from an overlap.
	/// </summary>
	public float pathPercnt;		// Percent along path, if not result of overlap 
	
	public float gapLength;			// Length of gap
}
