/*
 * Builds a Catmull-Rom curve through a point array and samples it by arc length. The constructor
 * measures each segment as a 16-step polyline. GetPoint walks those lengths to find the segment
 * and its local t, then evaluates that segment.
 */
using UnityEngine;

namespace Peltevex.Scenes.Dungeon {
	/// <summary>
	/// Catmull-Rom curve through the given points, read by distance along the curve.
	/// </summary>
	public class Spline {
		private const int DIV = 16;

		private Vector2[]	points;
		private float[]		lengths;	// 区間ごとの長さ

		public float Length { get; private set; }

		public Spline( Vector2[] points ){
			this.points = points;
			// An empty array fails here. A single point gives no segments, and GetPoint then
			// returns that point.
			lengths = new float[points.Length - 1];
			Length = 0f;
			for( int i=0; i<lengths.Length; i++ ){
				Vector2 prev = points[i];
				float len = 0f;
				for( int k=1; k<=DIV; k++ ){
					Vector2 cur = GetSegmentPoint( i, (float)k / DIV );
					len += Vector2.Distance( prev, cur );
					prev = cur;
				}
				lengths[i] = len;
				Length += len;
			}
		}

		/// <summary>
		/// 0 gives the first point and Length the last; values outside are clamped.
		/// </summary>
		public Vector2 GetPoint( float distance ){
			if( lengths.Length == 0 ){
				return points[0];
			}
			distance = Mathf.Clamp( distance, 0f, Length );
			int i = 0;
			// Example: with lengths {3, 5} and distance 4, the first segment is skipped and 1 is
			// left in segment 1, so t is 0.2.
			while( i < lengths.Length - 1 && distance > lengths[i] ){
				distance -= lengths[i];
				i++;
			}
			float t = lengths[i] > 0f ? distance / lengths[i] : 1f;
			return GetSegmentPoint( i, Mathf.Clamp01( t ) );
		}

		private Vector2 GetSegmentPoint( int i, float t ){
			// End segments reuse the endpoint as the missing neighbour.
			Vector2 p0 = points[Mathf.Max( i - 1, 0 )];
			Vector2 p1 = points[i];
			Vector2 p2 = points[i + 1];
			Vector2 p3 = points[Mathf.Min( i + 2, points.Length - 1 )];
			float t2 = t * t;
			float t3 = t2 * t;
			return 0.5f * ( ( 2f * p1 ) + ( -p0 + p2 ) * t + ( 2f * p0 - 5f * p1 + 4f * p2 - p3 ) * t2 + ( -p0 + 3f * p1 - 3f * p2 + p3 ) * t3 );
		}
	}
}
