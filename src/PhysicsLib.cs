/*
 * Sweeps a ray, sphere or capsule through the Unity physics scene and wraps the outcome in a
 * PhysicsHitStruct holding the struck transform, the hit point and a per-axis sign vector of the
 * cast direction. Predictive casts run from startPoint toward endPoint. Regressive casts run back
 * from endPoint toward startPoint over the same distance. Hits can be narrowed by collider name,
 * by tag within a layer mask, or by exact collider type T, and predictive casts can also require
 * the hit collider to lie exactly along a motion direction from the source collider. The
 * multi-cast methods repeat one cast from several parallel origins through _MultiRayCast, and no
 * call keeps state between invocations.
 */
using UnityEngine;

/// <summary>
/// Has only static methods and no fields, so nothing needs an instance and calls do not affect each
/// other.
/// </summary>
public class PhysicsLib
{
	/// <summary>
	/// Casts the segment from startPoint to endPoint with no filter. A zero motion returns the
	/// nearest hit. Any other motion scans every hit and returns the first, in array order, whose
	/// transform lies straight along motion from the source's transform.
	/// </summary>
	public static PhysicsHitStruct PredictiveRayCast (Collider source, Vector3 startPoint, Vector3 endPoint, Vector3 motion)
	{
		// Unity's Ray normalizes its direction, so the cast length is passed separately as
		// testVector.magnitude, which makes the cast stop at endPoint.
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		// Mathf.Sign returns 1 for zero, so each component is checked against zero first to keep
		// it 0. Example: testVector (3, 0, -2) gives tempVector (1, 0, -1).
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		// tempVector goes into the result whether the cast hits or misses, as the coarse direction
		// of the cast. It is all zero when startPoint equals endPoint.
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// With no motion to test, only the nearest hit matters, and Physics.Raycast supplies that
		// single hit.
		if (motion == Vector3.zero) {
			RaycastHit rayHit;
			
			// A miss is built with a null transform and a zero point but still carries tempVector.
			// _MultiRayCast relies on the null hitTransform to tell a miss from a hit.
			if (Physics.Raycast (testRay, out rayHit, testVector.magnitude))
				return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
			else
				return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			// The nonzero-motion path needs every collider on the segment, because the nearest one
			// may not lie along motion.
			PhysicsHitStruct output;
			// RaycastAll returns the hits in no guaranteed order, so the first aligned hit below
			// is first in array order, not necessarily the nearest.
			RaycastHit[] rayHits = Physics.RaycastAll (testRay, testVector.magnitude);

			// Starts as a miss, so a scan with no aligned collider returns a null transform and a
			// zero point.
			output = new PhysicsHitStruct (null, new Vector3(), tempVector);			

			// The loop returns on the first aligned hit, and later hits are not examined.
			foreach (RaycastHit hit in rayHits) {				
				Collider tempCollider = hit.collider;
				
				// Compares the direction from the source's transform to the collider's transform
				// with the direction of motion, and the exact float equality to 1 passes only when
				// they coincide. Example: source at the origin and motion (2, 0, 0). A collider at
				// (5, 0, 0) gives 1 and is returned, while one at (5, 1, 0) gives about 0.98 and
				// is skipped. It uses transform positions, not hit points. A collider centred on
				// the source normalizes to zero and gives 0.
				if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1) {
					output = new PhysicsHitStruct (tempCollider.transform, hit.point, tempVector);
					
					return output;
				}
			}
			
			return output;
		}
	}
	
	/// <summary>
	/// Casts the segment and keeps only colliders whose GameObject name equals name, compared by
	/// string.Equals, which is exact and case-sensitive. With zero motion it returns the first name
	/// match in array order. With any other motion it returns the first name match that also passes
	/// the alignment test.
	/// </summary>
	public static PhysicsHitStruct PredictiveRayCast (Collider source, Vector3 startPoint, Vector3 endPoint, string name, Vector3 motion)
	{
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// Unlike the unfiltered overload, this one uses RaycastAll even when motion is zero, since
		// the nearest collider may carry another name.
		RaycastHit[] rayHits = Physics.RaycastAll (testRay, testVector.magnitude);
		
		// An empty hit array and a scan with no match end in the same miss.
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// A null name never matches, because string.Equals with a null argument returns
				// false.
				if (rayHits[i].collider.name.Equals (name)){
					// A name match that fails the motion test does not end the scan, so later
					// colliders with the same name are still tried.
					if (motion != Vector3.zero){
						Collider tempCollider = rayHits[i].collider;
						
						if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
							return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
					} else	
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			// Reached only when no hit matched on name, or every name match failed the alignment
			// test.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// layerMask is a bitmask of layers. A nonempty tag scans every hit on those layers for that tag. An empty tag returns
	/// the nearest hit on those layers, with no tag or motion filter.
	/// </summary>
	public static PhysicsHitStruct PredictiveRayCast (Collider source, Vector3 startPoint, Vector3 endPoint, int layerMask, string tag, Vector3 motion)
	{
		// The ray, the sign vector and the miss value are built the same way as in the other
		// predictive casts.
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// The test is against string.Empty, so a null tag takes the filtering branch, not the
		// nearest-hit branch.
		if (tag != string.Empty) {
			// layerMask restricts RaycastAll to those layers before any tag test. The length
			// recomputed from endPoint - startPoint equals testVector.magnitude.
			RaycastHit[] rayHits = Physics.RaycastAll (testRay, (endPoint - startPoint).magnitude, layerMask);
			// The loop never changes this value and returns directly on a match, so it is returned
			// only when nothing matched.
			PhysicsHitStruct output = new PhysicsHitStruct (null, new Vector3(), tempVector);
		
			if (rayHits.Length > 0) {
				for (int i = 0; i < rayHits.Length; i++) {
					// String == compares content, so the tag must match exactly, including case.
					if (rayHits[i].collider.tag == tag) {
						// With zero motion the first tagged hit in array order is returned at
						// once. Otherwise the tagged hit must also pass the exact alignment test.
						if (motion != Vector3.zero) {
							Collider tempCollider = rayHits[i].collider;
							
							if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
								return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
						} else	
							return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
					}
				}
			}
			
			return output;
		} else {
			// Physics.Raycast with the mask fills rayHit with the single closest collider on those
			// layers.
			RaycastHit rayHit;
			
			if (Physics.Raycast (testRay, out rayHit, (endPoint - startPoint).magnitude, layerMask))
				return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
			else
				return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}	
	}
	
	/// <summary>
	/// Keeps only hits whose collider's runtime type is exactly T, by comparing GetType() with
	/// typeof(T). A subclass of T does not count, and T is unconstrained, so a T that no collider
	/// can be matches nothing. With zero motion it returns the first such hit in array order, and
	/// otherwise the first that is also aligned with motion.
	/// </summary>
	public static PhysicsHitStruct PredictiveRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, Vector3 motion)
	{
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// RaycastAll is used even for zero motion, because the nearest collider may be of another
		// type.
		RaycastHit[] rayHits = Physics.RaycastAll (testRay, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				 
				// Example: with T = SphereCollider, a BoxCollider hit is skipped and the scan
				// moves on to the next hit.
				if (rayHits[i].collider.GetType () == typeof(T)){
					// A type match that fails the alignment test does not stop the loop, so later
					// colliders of type T are still tried.
					if (motion != Vector3.zero){
						Collider tempCollider = rayHits[i].collider;
						
						if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
							return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
					} else	
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			// Returned when colliders were hit but none had type T, or none of type T was aligned
			// with a nonzero motion.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Requires both the exact name and the exact collider type T. The name is checked first, and
	/// &amp;&amp; skips the type test when the name differs.
	/// </summary>
	public static PhysicsHitStruct PredictiveRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, string name, Vector3 motion)
	{
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// All hits are gathered, since the nearest may fail either filter.
		RaycastHit[] rayHits = Physics.RaycastAll (testRay, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// Example: name "Door" with T = BoxCollider skips a MeshCollider named "Door" and
				// a BoxCollider named "Wall".
				if (rayHits[i].collider.name.Equals (name) && rayHits[i].collider.GetType () == typeof(T)){
					// The motion rule is the same as in the other predictive casts: zero motion
					// takes the match outright, and other motion requires exact alignment from the
					// source.
					if (motion != Vector3.zero){
						Collider tempCollider = rayHits[i].collider;
						
						if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
							return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
					} else	
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// A single RaycastAll on the masked layers serves both tag cases. An empty tag therefore still
	/// scans for type T and alignment rather than taking the nearest hit.
	/// </summary>
	public static PhysicsHitStruct PredictiveRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, int layerMask, string tag, Vector3 motion)
	{
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// Distance is the segment length, so the cast ends at endPoint.
		RaycastHit[] rayHits =  Physics.RaycastAll (testRay, (endPoint - startPoint).magnitude, layerMask);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {		
				// tag does not change inside the loop, so every hit goes through the same branch.
				// The test is simply repeated per hit.
				if (tag != string.Empty) {			
					// A nonempty tag requires the tag and the exact type T together before motion
					// is considered.
					if (rayHits[i].collider.tag == tag && rayHits[i].collider.GetType () == typeof(T)) {
						if (motion != Vector3.zero) {
							Collider tempCollider = rayHits[i].collider;
							if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
								return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
						} else	
							return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
					}
				} else {
					// With an empty tag, only type T and the motion test decide.
					if (rayHits[i].collider.GetType () == typeof(T)) {
						if (motion != Vector3.zero) {
							Collider tempCollider = rayHits[i].collider;
							if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
								return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
						} else	
							return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
					}
				}
			}	
			
			// Reached when the masked hits include no collider meeting the filters.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);			
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}	
	}
	
	/// <summary>
	/// Runs the unfiltered PredictiveRayCast from startPoint and from each misc point through
	/// _MultiRayCast. motion is fixed at zero, so each ray reports its nearest hit.
	/// </summary>
	public static PhysicsHitStruct PredictiveMultiRayCast (Collider source, Vector3 startPoint, Vector3 endPoint, Vector3 [] miscPoints)
	{
		// The lambda captures source. _MultiRayCast supplies each start and an end equal to start
		// + (endPoint - startPoint).
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => PredictiveRayCast (source, start, end, Vector3.zero));
	}
	
	/// <summary>
	/// With motion fixed at zero, each ray returns its first name match in RaycastAll array order.
	/// </summary>
	public static PhysicsHitStruct PredictiveMultiRayCast (Collider source, Vector3 startPoint, Vector3 endPoint,Vector3 [] miscPoints, string name)
	{
		// name is captured by the lambda and is the same for every ray.
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => PredictiveRayCast (source, start, end, name, Vector3.zero));
	}
	
	/// <summary>
	/// Each ray reports its nearest hit on the masked layers when tag is empty, and otherwise its
	/// first hit with that tag in array order.
	/// </summary>
	public static PhysicsHitStruct PredictiveMultiRayCast (Collider source, Vector3 startPoint, Vector3 endPoint,Vector3 [] miscPoints, int layerMask, string tag)
	{
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => PredictiveRayCast (source, start, end, layerMask, tag, Vector3.zero));
	}
	
	/// <summary>
	/// Each ray reports its first hit, in array order, whose collider type is exactly T.
	/// </summary>
	public static PhysicsHitStruct PredictiveMultiRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint,Vector3 [] miscPoints)
	{
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => PredictiveRayCast <T> (source, start, end, Vector3.zero));
	}
	
	/// <summary>
	/// Each ray needs both the exact name and the exact type T.
	/// </summary>
	public static PhysicsHitStruct PredictiveMultiRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint,Vector3 [] miscPoints, string name)
	{
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => PredictiveRayCast <T> (source, start, end, name, Vector3.zero));
	}
	
	/// <summary>
	/// Each ray filters the masked hits by type T, and also by tag when tag is nonempty. Zero
	/// motion skips the alignment test.
	/// </summary>
	public static PhysicsHitStruct PredictiveMultiRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint,Vector3 [] miscPoints, int layerMask,string tag)
	{
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => PredictiveRayCast <T> (source, start, end, layerMask, tag, Vector3.zero));
	}
	
	/// <summary>
	/// Casts from endPoint back toward startPoint and returns the nearest hit, with no filter.
	/// tempVector comes from startPoint - endPoint, so its signs are opposite to a predictive cast
	/// over the same points. Example: start (0, 0, 0) and end (4, 0, 0) give a ray from x = 4
	/// toward x = 0 and a tempVector of (-1, 0, 0).
	/// </summary>
	public static PhysicsHitStruct RegressiveRayCast (Collider source, Vector3 startPoint, Vector3 endPoint)
	{
		// The origin is endPoint and the direction points at startPoint.
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
						
		RaycastHit rayHit;
		
		// The length is the distance between the two points, so the cast stops at startPoint.
		if (Physics.Raycast (testRay, out rayHit, testVector.magnitude))
			return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
		else
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
	}
	
	/// <summary>
	/// Casts backward and returns the first hit in array order whose GameObject name equals name.
	/// There is no motion parameter, so there is no alignment test.
	/// </summary>
	public static PhysicsHitStruct RegressiveRayCast (Collider source, Vector3 startPoint, Vector3 endPoint, string name)
	{
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// RaycastAll is needed because the nearest collider may have another name.
		RaycastHit[] rayHits =  Physics.RaycastAll (testRay, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// string.Equals is case-sensitive, and a null name never matches.
				if (rayHits[i].collider.name.Equals (name))
					return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
			}
			
			// Returned when colliders were hit but none had the name.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Backward cast on the layers in layerMask. A nonempty tag returns the first hit in array order
	/// with that tag. An empty tag returns the nearest hit on those layers.
	/// </summary>
	public static PhysicsHitStruct RegressiveRayCast (Collider source, Vector3 startPoint, Vector3 endPoint, int layerMask, string tag)
	{
		// The backward ray starts at endPoint and heads toward startPoint.
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// A null tag is not equal to string.Empty and so takes the filtering branch.
		if (tag != string.Empty) {
			// endPoint - startPoint has the same magnitude as testVector, so this backward cast
			// also ends at startPoint.
			RaycastHit[] rayHits = Physics.RaycastAll (testRay, (endPoint - startPoint).magnitude, layerMask);
			
			if (rayHits.Length > 0) {
				for (int i = 0; i < rayHits.Length; i++) {
					// String == compares content exactly, including case.
					if (rayHits[i].collider.tag == tag)
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
				
				// Returned when masked colliders were hit but none carried the tag.
				return new PhysicsHitStruct (null, new Vector3(), tempVector);
			} else {
				return new PhysicsHitStruct (null, new Vector3(), tempVector);
			}	
		} else {
			// Physics.Raycast with the mask fills rayHit with the closest collider on those
			// layers.
			RaycastHit rayHit;
			
			if (Physics.Raycast (testRay, out rayHit, (endPoint - startPoint).magnitude, layerMask))
				return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
			else
				return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}			
	}
	
	/// <summary>
	/// Casts backward and returns the first hit in array order whose collider type is exactly T.
	/// Subclasses of T do not match.
	/// </summary>
	public static PhysicsHitStruct RegressiveRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint)
	{
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// The full hit list is needed because the nearest collider may be of another type.
		RaycastHit[] rayHits =  Physics.RaycastAll (testRay, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// Example: with T = CapsuleCollider, a nearer SphereCollider is passed over.
				if (rayHits[i].collider.GetType () == typeof (T))
					return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
			}
			
			// Returned when colliders were hit but none had type T.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Casts backward and requires both the exact name and the exact type T. The type test runs
	/// only for name matches.
	/// </summary>
	public static PhysicsHitStruct RegressiveRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, string name)
	{
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// Length is the distance between the two points.
		RaycastHit[] rayHits =  Physics.RaycastAll (testRay, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// Both conditions must hold on the same collider, and the first such hit in array
				// order wins.
				if (rayHits[i].collider.name.Equals (name) && rayHits[i].collider.GetType () == typeof(T))
					return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
			}
			
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Casts backward on the masked layers and always filters by exact type T. A nonempty tag also
	/// requires that tag.
	/// </summary>
	public static PhysicsHitStruct RegressiveRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, int layerMask, string tag)
	{
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// One RaycastAll serves both tag cases, so an empty tag still scans for type T rather than
		// taking the nearest hit.
		RaycastHit[] rayHits = Physics.RaycastAll (testRay, (endPoint - startPoint).magnitude, layerMask);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// tag is fixed for the whole call, so every hit takes the same branch.
				if (tag != string.Empty) {
					if (rayHits[i].collider.tag == tag && rayHits[i].collider.GetType () == typeof(T))
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);				
				} else {
					// With an empty tag, the first hit of type T in array order is returned.
					if (rayHits[i].collider.GetType () == typeof (T))
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			// Returned when the masked hits contained no collider meeting the filters.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);			
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}	
	
	/// <summary>
	/// Runs the unfiltered backward cast for startPoint and each misc point. Each ray goes from
	/// point + (endPoint - startPoint) back to point. Example: startPoint (0, 0, 0), endPoint (0,
	/// 0, 5) and a misc point (1, 0, 0) give rays from (0, 0, 5) to the origin and from (1, 0, 5)
	/// to (1, 0, 0).
	/// </summary>
	public static PhysicsHitStruct RegressiveMultiRayCast (Collider source, Vector3 startPoint, Vector3 endPoint, Vector3 [] miscPoints)
	{
		// _MultiRayCast passes (point, point + offset), and RegressiveRayCast casts from the
		// second argument back to the first.
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => RegressiveRayCast (source, start, end));
	}
	
	/// <summary>
	/// Each backward ray returns its first name match in array order.
	/// </summary>
	public static PhysicsHitStruct RegressiveMultiRayCast (Collider source, Vector3 startPoint, Vector3 endPoint, Vector3 [] miscPoints, string name)
	{
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => RegressiveRayCast (source, start, end, name));
	}
	
	/// <summary>
	/// Each backward ray returns its nearest masked hit when tag is empty, and otherwise its first
	/// tagged hit in array order.
	/// </summary>
	public static PhysicsHitStruct RegressiveMultiRayCast (Collider source, Vector3 startPoint, Vector3 endPoint, Vector3 [] miscPoints, int layerMask, string tag)
	{
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => RegressiveRayCast (source, start, end, layerMask, tag));
	}
	
	/// <summary>
	/// Each backward ray returns its first hit of exact type T.
	/// </summary>
	public static PhysicsHitStruct RegressiveMultiRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, Vector3 [] miscPoints)
	{
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => RegressiveRayCast <T> (source, start, end));
	}
	
	/// <summary>
	/// Each backward ray needs both the exact name and the exact type T.
	/// </summary>
	public static PhysicsHitStruct RegressiveMultiRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, Vector3 [] miscPoints, string name)
	{
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => RegressiveRayCast <T> (source, start, end, name));
	}
	
	/// <summary>
	/// Each backward ray filters its masked hits by type T, and also by tag when the tag is
	/// nonempty.
	/// </summary>
	public static PhysicsHitStruct RegressiveMultiRayCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, Vector3 [] miscPoints, int layerMask, string tag)
	{
		return _MultiRayCast (startPoint, endPoint, miscPoints, (start, end) => RegressiveRayCast <T> (source, start, end, layerMask, tag));
	}
	
	/// <summary>
	/// Casts the offset from startPoint to endPoint with cast, from startPoint and then from every
	/// misc point. Returns the first hit, with the hit points of every ray that hit in hitPoints; a
	/// miss everywhere returns the cast's miss.
	/// </summary>
	private static PhysicsHitStruct _MultiRayCast (Vector3 startPoint, Vector3 endPoint, Vector3 [] miscPoints, System.Func<Vector3, Vector3, PhysicsHitStruct> cast)
	{
		// Starts as the struct's default value. It is always overwritten on the first pass,
		// because the loop runs at least once with i = -1.
		PhysicsHitStruct output = new PhysicsHitStruct ();
		// Collects hit points in cast order: the startPoint ray first, then the misc points by
		// index.
		System.Collections.Generic.List<Vector3> hitPoints = new System.Collections.Generic.List<Vector3> ();
		
		// i = -1 stands for the startPoint ray, so n misc points give n + 1 casts and an empty
		// array gives one cast. A null array throws at .Length.
		for (int i = -1; i < miscPoints.Length; i++) {
			// Each origin is either startPoint or one misc point, and every ray from them gets the
			// same offset.
			Vector3 point = (i < 0) ? startPoint : miscPoints[i];
			// Every ray uses the offset endPoint - startPoint, so all the rays are parallel and
			// equally long. Example: startPoint (0, 0, 0), endPoint (0, 0, 10) and misc point (2,
			// 0, 0) cast from (2, 0, 0) to (2, 0, 10).
			PhysicsHitStruct hit = cast (point, point + (endPoint - startPoint));
			
			// output follows each miss until the first hit is recorded, then stays on that hit.
			// Example: the start ray misses, misc[0] hits at P and misc[1] hits at Q, so output is
			// misc[0]'s result and hitPoints is [P, Q]. If every ray misses, output is the last
			// ray's miss.
			if (hitPoints.Count == 0)
				output = hit;
			// A hit is recognised by a non-null hitTransform, which the cast methods set only when
			// something was struck.
			if (hit.hitTransform != null)
				hitPoints.Add (hit.hitPoint);
		}
		
		// hitPoints is written only when at least one ray hit. On a full miss the field is left as
		// the cast returned it.
		if (hitPoints.Count > 0)
			output.hitPoints = hitPoints.ToArray ();
		
		return output;
	}
	
	//SPHERECAST
	
	public static PhysicsHitStruct PredictiveSphereCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, Vector3 motion)
	{
		// Sweeps a sphere of the given radius from startPoint toward endPoint, and the reported
		// point is where the sphere touches the collider, not a point on the centre line. Zero
		// motion returns the nearest hit. Other motion scans every hit for the first aligned with
		// motion from the source.
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		// Same zero-guarded sign per axis as the ray casts, since Mathf.Sign(0) is 1.
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		if (motion == Vector3.zero) {
			RaycastHit rayHit;
			
			// Physics.SphereCast reports the nearest collider the sphere meets within the segment
			// length.
			if (Physics.SphereCast (testRay, radius, out rayHit, testVector.magnitude))
				return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
			else
				return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			PhysicsHitStruct output;
			// SphereCastAll, like RaycastAll, does not sort its hits by distance, so the loop
			// below takes the first aligned hit in array order.
			RaycastHit[] rayHits = Physics.SphereCastAll (testRay, radius, testVector.magnitude);
			
			// Stays a miss unless an aligned collider is found.
			output = new PhysicsHitStruct (null, new Vector3(), tempVector);			
			
			foreach (RaycastHit hit in rayHits) {				
				Collider tempCollider = hit.collider;
				
				// Uses the same exact alignment test as the ray version. It compares transform
				// positions, not the contact point, and only a dot of exactly 1 passes.
				if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1) {
					output = new PhysicsHitStruct (tempCollider.transform, hit.point, tempVector);
					
					return output;
				}
			}
			
			return output;
		}
	}
	
	/// <summary>
	/// Sweeps the sphere and keeps colliders whose name equals name exactly. Zero motion takes the
	/// first match in array order, and other motion needs the first match that is also aligned.
	/// </summary>
	public static PhysicsHitStruct PredictiveSphereCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, string name, Vector3 motion)
	{
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// Name filtering needs the full hit list, so SphereCastAll is used even when motion is
		// zero.
		RaycastHit[] rayHits = Physics.SphereCastAll (testRay, radius, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// string.Equals is case-sensitive, and a null name never matches.
				if (rayHits[i].collider.name.Equals (name)) {
					// A name match that fails the alignment test lets the scan continue to later
					// hits.
					if (motion != Vector3.zero) {
						Collider tempCollider = rayHits[i].collider;
						
						if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
							return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
					} else
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			// Returned when spheres met colliders but none passed the filters.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sphere sweep on the layers in layerMask. A nonempty tag filters by tag, then by motion. An
	/// empty tag returns the nearest hit with no tag or motion filter.
	/// </summary>
	public static PhysicsHitStruct PredictiveSphereCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, int layerMask, string tag, Vector3 motion)
	{
		// The sphere starts at startPoint and moves toward endPoint.
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// A null tag differs from string.Empty and so goes through the filtering branch.
		if (tag != string.Empty) {
			// The masked sweep has the same length as testVector, ending at endPoint.
			RaycastHit[] rayHits = Physics.SphereCastAll (testRay, radius, (endPoint - startPoint).magnitude, layerMask);
			
			if (rayHits.Length > 0) {
				for (int i = 0; i < rayHits.Length; i++) {
					// Reads the collider's tag and compares it exactly, including case.
					if (rayHits[i].collider.tag.Equals (tag)) {
						// Zero motion returns this tagged hit at once. Otherwise it must also pass
						// the exact alignment test.
						if (motion != Vector3.zero) {
							Collider tempCollider = rayHits[i].collider;
							
							if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
								return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
						} else
							return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
					}
				}
				
				return new PhysicsHitStruct (null, new Vector3(), tempVector);							
			} else {
				return new PhysicsHitStruct (null, new Vector3(), tempVector);			
			}
		} else {
			RaycastHit rayHit;
			
			// Physics.SphereCast with the mask returns only the closest collider the sphere meets
			// on those layers.
			if (Physics.SphereCast (testRay, radius, out rayHit, (endPoint - startPoint).magnitude, layerMask))
				return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
			else
				return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sweeps the sphere and keeps hits whose collider type is exactly T. Zero motion takes the
	/// first such hit in array order, and other motion needs the first that is also aligned from
	/// the source.
	/// </summary>
	public static PhysicsHitStruct PredictiveSphereCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, Vector3 motion)
	{
		Ray testRay = new Ray (startPoint, endPoint - startPoint);
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// The full list is needed since the nearest collider may be of another type.
		RaycastHit[] rayHits = Physics.SphereCastAll (testRay, radius, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				
				// GetType() is the runtime type, so a subclass of T is rejected.
				if (rayHits[i].collider.GetType () == typeof(T)) {
					if (motion != Vector3.zero) {
						Collider tempCollider = rayHits[i].collider;
						
						if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
							return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
					} else
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			// Returned when no hit had type T or passed the motion test.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sweeps the sphere and needs both the exact name and the exact type T. Zero motion takes the
	/// first match, and other motion needs alignment too.
	/// </summary>
	public static PhysicsHitStruct PredictiveSphereCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, string name, Vector3 motion)
	{
		Ray testRay = new Ray (startPoint, endPoint - startPoint);
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// Gathers every collider the sphere meets within the segment.
		RaycastHit[] rayHits = Physics.SphereCastAll (testRay, radius, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// The name is checked first, and && skips the type test when the name differs.
				if (rayHits[i].collider.name.Equals (name) && rayHits[i].collider.GetType () == typeof(T)) {
					if (motion != Vector3.zero) {
						Collider tempCollider = rayHits[i].collider;
						
						if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
							return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
					} else
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			// Returned when no hit passed both filters or the alignment test.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sweeps the sphere on the masked layers. A nonempty tag returns the first hit with that tag
	/// and exact type T without looking at motion. An empty tag filters by type T and then, for
	/// nonzero motion, by exact alignment from the source.
	/// </summary>
	public static PhysicsHitStruct PredictiveSphereCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, int layerMask, string tag, Vector3 motion)
	{
		Ray testRay = new Ray (startPoint, endPoint - startPoint);
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// One SphereCastAll serves both branches, so even an empty tag scans hits in array order
		// rather than taking the nearest.
		RaycastHit[] rayHits = Physics.SphereCastAll (testRay, radius, (endPoint - startPoint).magnitude, layerMask);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// tag is fixed for the call, so every hit goes through the same branch.
				if (tag != string.Empty) {
					if (rayHits[i].collider.tag.Equals (tag) && rayHits[i].collider.GetType () == typeof(T))
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				} else {
					// With an empty tag, only type T and the motion rule decide.
					if (rayHits[i].collider.GetType () == typeof(T)) {
						if (motion != Vector3.zero) {
							Collider tempCollider = rayHits[i].collider;
							
							if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
								return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
						} else
							return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
					}
				}
			}
			
			// Returned when the masked hits offered no collider meeting the filters.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sweeps the sphere from endPoint back toward startPoint and returns the nearest collider it
	/// meets. tempVector has the signs of startPoint - endPoint.
	/// </summary>
	public static PhysicsHitStruct RegressiveSphereCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius)
	{
		// The backward ray starts at endPoint, so the sphere's sweep begins there.
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		RaycastHit rayHit;
		
		// Length is the distance between the points, so the sweep ends at startPoint.
		if (Physics.SphereCast (testRay, radius, out rayHit, testVector.magnitude))
			return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
		else
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
	}
	
	/// <summary>
	/// Sweeps the sphere backward and returns the first hit in array order whose name equals name
	/// exactly. There is no motion test.
	/// </summary>
	public static PhysicsHitStruct RegressiveSphereCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, string name)
	{
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// Name filtering needs every hit, not only the nearest.
		RaycastHit[] rayHits = Physics.SphereCastAll (testRay, radius, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// string.Equals is case-sensitive, and a null name never matches.
				if (rayHits[i].collider.name.Equals (name))
					return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
			}
			
			// Returned when colliders were met but none had the name.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Backward sphere sweep on the layers in layerMask. A nonempty tag returns the first tagged hit
	/// in array order. An empty tag returns the nearest hit.
	/// </summary>
	public static PhysicsHitStruct RegressiveSphereCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, int layerMask, string tag)
	{
		// The backward sphere sweep starts at endPoint and heads toward startPoint.
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// A null tag is not string.Empty and takes the filtering branch.
		if (tag != string.Empty) {
			// endPoint - startPoint has the same length as testVector, so the sweep ends at
			// startPoint.
			RaycastHit[] rayHits = Physics.SphereCastAll (testRay, radius, (endPoint - startPoint).magnitude, layerMask);
			
			if (rayHits.Length > 0) {
				for (int i = 0; i < rayHits.Length; i++) {
					// The collider's tag must match exactly, case included.
					if (rayHits[i].collider.tag.Equals (tag))
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
				
				return new PhysicsHitStruct (null, new Vector3(), tempVector);				
			} else {
				return new PhysicsHitStruct (null, new Vector3(), tempVector);				
			}
		} else {
			RaycastHit rayHit;
			
			// Physics.SphereCast with the mask reports only the closest collider met on those
			// layers.
			if (Physics.SphereCast (testRay, radius, out rayHit, (endPoint - startPoint).magnitude, layerMask))
				return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
			else
				return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sweeps the sphere backward and returns the first hit in array order whose collider type is
	/// exactly T. Subclasses do not match.
	/// </summary>
	public static PhysicsHitStruct RegressiveSphereCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius)
	{
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// Every collider met is gathered so the type filter can look past the nearest one.
		RaycastHit[] rayHits = Physics.SphereCastAll (testRay, radius, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// Example: with T = BoxCollider, a MeshCollider hit is skipped and the scan goes
				// on.
				if (rayHits[i].collider.GetType () == typeof(T))
					return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
			}
			
			// Returned when colliders were met but none had type T.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sweeps the sphere backward and needs the exact name and the exact type T on the same
	/// collider.
	/// </summary>
	public static PhysicsHitStruct RegressiveSphereCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, string name)
	{
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// The sweep runs from endPoint to startPoint over their distance.
		RaycastHit[] rayHits = Physics.SphereCastAll (testRay, radius, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// The name is compared first, so the type test runs only on name matches.
				if (rayHits[i].collider.name.Equals (name) && rayHits[i].collider.GetType () == typeof(T))
					return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
			}
			
			// Returned when no collider passed both filters.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Backward sphere sweep on the layers in layerMask. The collider type must be exactly T, and the
	/// tag must also match when one is given.
	/// </summary>
	public static PhysicsHitStruct RegressiveSphereCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, int layerMask, string tag)
	{
		// The sphere's sweep starts at endPoint and moves toward startPoint.
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// One masked SphereCastAll serves both the tagged and the untagged case, so an empty tag
		// still scans in array order.
		RaycastHit[] rayHits = Physics.SphereCastAll (testRay, radius, (endPoint - startPoint).magnitude, layerMask);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// tag is fixed for the call, so every hit takes the same branch.
				if (tag != string.Empty) {
					if (rayHits[i].collider.tag.Equals (tag) && rayHits[i].collider.GetType () == typeof(T))
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				} else {
					if (rayHits[i].collider.GetType () == typeof(T))
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			// Returned when the masked hits included no collider meeting the filters.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);			
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	//CAPSULECAST
	
	public static PhysicsHitStruct PredictiveCapsuleCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, Vector3 circle1, Vector3 circle2, Vector3 motion)
	{
		// Sweeps the capsule whose end-sphere centres are circle1 and circle2 with the given
		// radius. startPoint and endPoint do not place the capsule; they give only the sweep
		// direction and distance. Example: circle1 (0, 0, 0), circle2 (0, 2, 0), startPoint (0, 0,
		// 0) and endPoint (5, 0, 0) sweep an upright capsule 5 units along +x. Zero motion returns
		// the nearest hit, and other motion the first hit aligned from the source.
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		// As in the other casts, tempVector holds the zero-guarded sign of each axis of endPoint -
		// startPoint.
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		if (motion == Vector3.zero) {
			RaycastHit rayHit;
			
			// testRay.direction is the normalized form of endPoint - startPoint, and the sweep
			// length is passed separately as its magnitude.
			if (Physics.CapsuleCast (circle1, circle2, radius, testRay.direction, out rayHit, testVector.magnitude))
				return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
			else
				return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			PhysicsHitStruct output;
			// CapsuleCastAll returns every collider the capsule meets, in an unsorted order.
			RaycastHit[] rayHits = Physics.CapsuleCastAll (circle1, circle2, radius, testRay.direction, testVector.magnitude);
			
			// Stays a miss unless an aligned collider is found.
			output = new PhysicsHitStruct (null, new Vector3(), tempVector);			
			
			foreach (RaycastHit hit in rayHits) {				
				Collider tempCollider = hit.collider;
				
				// Uses the same exact alignment test as the ray version. It is measured from the
				// source's transform to the collider's transform, not from the capsule.
				if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1) {
					output = new PhysicsHitStruct (tempCollider.transform, hit.point, tempVector);
					
					return output;
				}
			}
			
			return output;
		}
	}
	
	/// <summary>
	/// Sweeps the capsule and keeps colliders whose name equals name exactly. name comes before the
	/// capsule centres in the parameter list. Zero motion takes the first match in array order, and
	/// other motion needs alignment too.
	/// </summary>
	public static PhysicsHitStruct PredictiveCapsuleCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, string name, Vector3 circle1, Vector3 circle2, Vector3 motion)
	{
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// The capsule stays at circle1 and circle2 and moves along the start-to-end direction.
		RaycastHit[] rayHits = Physics.CapsuleCastAll (circle1, circle2, radius, testRay.direction, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// string.Equals is case-sensitive, and a null name never matches.
				if (rayHits[i].collider.name.Equals (name)) {
					// A name match that fails the alignment test lets the loop carry on.
					if (motion != Vector3.zero) {
						Collider tempCollider = rayHits[i].collider;
						
						if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
							return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
					} else
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			// Returned when the capsule met colliders but none passed the filters.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Capsule sweep on the layers in layerMask. A nonempty tag filters by tag and then by motion; an
	/// empty tag takes the nearest hit.
	/// </summary>
	public static PhysicsHitStruct PredictiveCapsuleCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, int layerMask, string tag, Vector3 circle1, Vector3 circle2, Vector3 motion)
	{
		// The direction and length of the sweep come from startPoint and endPoint, while its
		// position comes from circle1 and circle2.
		Ray testRay = new Ray (startPoint, (endPoint - startPoint));
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// A null tag is not string.Empty and goes through the filtering branch.
		if (tag != string.Empty) {
			// The masked sweep length equals testVector.magnitude.
			RaycastHit[] rayHits = Physics.CapsuleCastAll (circle1, circle2, radius, testRay.direction, (endPoint - startPoint).magnitude, layerMask);
			
			if (rayHits.Length > 0) {
				for (int i = 0; i < rayHits.Length; i++) {
					// The collider's tag must match exactly, case included.
					if (rayHits[i].collider.tag.Equals (tag)) {
						// Zero motion returns the tagged hit at once, while nonzero motion needs
						// exact alignment from the source.
						if (motion != Vector3.zero) {
							Collider tempCollider = rayHits[i].collider;
							
							if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
								return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
						} else
							return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
					}
				}
				
				return new PhysicsHitStruct (null, new Vector3(), tempVector);							
			} else {
				return new PhysicsHitStruct (null, new Vector3(), tempVector);			
			}
		} else {
			RaycastHit rayHit;
			
			// Physics.CapsuleCast with the mask returns only the closest collider met on those
			// layers.
			if (Physics.CapsuleCast (circle1, circle2, radius, testRay.direction, out rayHit, (endPoint - startPoint).magnitude, layerMask))
				return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
			else
				return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sweeps the capsule and keeps hits whose collider type is exactly T. Zero motion takes the
	/// first such hit, and other motion the first that is also aligned.
	/// </summary>
	public static PhysicsHitStruct PredictiveCapsuleCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius,  Vector3 circle1, Vector3 circle2, Vector3 motion)
	{
		Ray testRay = new Ray (startPoint, endPoint - startPoint);
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// The full list lets the type filter look past a nearer collider of another type.
		RaycastHit[] rayHits = Physics.CapsuleCastAll (circle1, circle2, radius, testRay.direction, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				
				// GetType() gives the runtime type, so subclasses of T are rejected.
				if (rayHits[i].collider.GetType () == typeof(T)) {
					if (motion != Vector3.zero) {
						Collider tempCollider = rayHits[i].collider;
						
						if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
							return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
					} else
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			// Returned when no hit had type T or passed the alignment test.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sweeps the capsule and needs the exact name and the exact type T on the same collider, plus
	/// alignment when motion is nonzero.
	/// </summary>
	public static PhysicsHitStruct PredictiveCapsuleCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, string name, Vector3 circle1, Vector3 circle2, Vector3 motion)
	{
		Ray testRay = new Ray (startPoint, endPoint - startPoint);
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// The capsule at circle1 and circle2 moves along the normalized start-to-end direction for
		// the segment length.
		RaycastHit[] rayHits = Physics.CapsuleCastAll(circle1, circle2, radius,testRay.direction, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// The name is checked first, and && skips the type test when the name differs.
				if (rayHits[i].collider.name.Equals (name) && rayHits[i].collider.GetType () == typeof(T)) {
					if (motion != Vector3.zero) {
						Collider tempCollider = rayHits[i].collider;
						
						if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
							return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
					} else
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			// Returned when no collider passed the filters and the motion rule.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Generic capsule sweep on the layers in layerMask. Both branches apply the collider type T and
	/// the motion test, and the tag is checked only when it is nonempty.
	/// </summary>
	public static PhysicsHitStruct PredictiveCapsuleCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, int layerMask, string tag, Vector3 circle1, Vector3 circle2, Vector3 motion)
	{
		// The sweep direction is normalized from endPoint - startPoint, and the capsule is placed
		// by circle1 and circle2.
		Ray testRay = new Ray (startPoint, endPoint - startPoint);
		Vector3 testVector = (endPoint - startPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// One masked CapsuleCastAll serves both branches, so hits are scanned in array order even
		// when the tag is empty.
		RaycastHit[] rayHits = Physics.CapsuleCastAll (circle1, circle2, radius, testRay.direction, (endPoint - startPoint).magnitude, layerMask);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// tag is fixed for the call, so every hit takes the same branch.
				if (tag != string.Empty) {
					if (rayHits[i].collider.tag.Equals (tag) && rayHits[i].collider.GetType () == typeof(T)) {
						if (motion != Vector3.zero) {
							Collider tempCollider = rayHits[i].collider;
							
							if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
								return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
						} else
							return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
					}
				} else {
					if (rayHits[i].collider.GetType () == typeof(T)) {
						if (motion != Vector3.zero) {
							Collider tempCollider = rayHits[i].collider;
							
							if (Vector3.Dot ((tempCollider.transform.position - source.transform.position).normalized, motion.normalized) == 1)
								return new PhysicsHitStruct (tempCollider.transform, rayHits[i].point, tempVector);
						} else
							return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
					}
				}
			}
			
			// Returned when the masked hits had no collider meeting type, tag and motion.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sweeps the capsule at circle1 and circle2 in the direction from endPoint to startPoint, over
	/// their distance, and returns the nearest collider. The capsule is not moved to endPoint, so
	/// the sweep starts wherever circle1 and circle2 lie.
	/// </summary>
	public static PhysicsHitStruct RegressiveCapsuleCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, Vector3 circle1, Vector3 circle2)
	{
		// Only this ray's direction is used below, and that direction points from endPoint to
		// startPoint.
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		RaycastHit rayHit;
		
		// Physics.CapsuleCast reports the closest collider met along that direction.
		if (Physics.CapsuleCast (circle1, circle2, radius, testRay.direction, out rayHit, testVector.magnitude))
			return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
		else
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
	}
	
	/// <summary>
	/// Sweeps the capsule backward and returns the first hit in array order whose name equals name
	/// exactly. There is no motion test.
	/// </summary>
	public static PhysicsHitStruct RegressiveCapsuleCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, string name, Vector3 circle1, Vector3 circle2)
	{
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// Every collider met is gathered so the name filter can look past the nearest one.
		RaycastHit[] rayHits = Physics.CapsuleCastAll (circle1, circle2, radius, testRay.direction, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// string.Equals is case-sensitive, and a null name never matches.
				if (rayHits[i].collider.name.Equals (name))
					return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
			}
			
			// Returned when colliders were met but none had the name.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Backward capsule sweep on the layers in layerMask. A nonempty tag returns the first tagged hit
	/// in array order; an empty tag takes the nearest hit.
	/// </summary>
	public static PhysicsHitStruct RegressiveCapsuleCast (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, int layerMask, string tag, Vector3 circle1, Vector3 circle2)
	{
		// Only the direction of this ray is used, and it points from endPoint toward startPoint.
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// A null tag is not string.Empty and takes the filtering branch.
		if (tag != string.Empty) {
			// The length from endPoint - startPoint equals testVector.magnitude.
			RaycastHit[] rayHits = Physics.CapsuleCastAll (circle1, circle2, radius, testRay.direction, (endPoint - startPoint).magnitude, layerMask);
			
			if (rayHits.Length > 0) {
				for (int i = 0; i < rayHits.Length; i++) {
					// The collider's tag must match exactly, case included.
					if (rayHits[i].collider.tag.Equals (tag))
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
				
				return new PhysicsHitStruct (null, new Vector3(), tempVector);				
			} else {
				return new PhysicsHitStruct (null, new Vector3(), tempVector);				
			}
		} else {
			RaycastHit rayHit;
			
			// Physics.CapsuleCast with the mask returns the closest collider met on those layers.
			if (Physics.CapsuleCast (circle1, circle2, radius, testRay.direction, out rayHit, (endPoint - startPoint).magnitude, layerMask))
				return new PhysicsHitStruct (rayHit.collider.transform, rayHit.point, tempVector);
			else
				return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sweeps the capsule backward and returns the first hit in array order whose collider type is
	/// exactly T. Subclasses do not match.
	/// </summary>
	public static PhysicsHitStruct RegressiveCapsuleCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, Vector3 circle1, Vector3 circle2)
	{
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// The capsule at circle1 and circle2 moves from end toward start for the segment length.
		RaycastHit[] rayHits = Physics.CapsuleCastAll (circle1, circle2, radius, testRay.direction, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// Example: with T = SphereCollider, a BoxCollider met first is skipped.
				if (rayHits[i].collider.GetType () == typeof(T))
					return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
			}
			
			// Returned when no collider met had type T.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Sweeps the capsule backward and needs the exact name and the exact type T on the same
	/// collider.
	/// </summary>
	public static PhysicsHitStruct RegressiveCapsuleCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, string name, Vector3 circle1, Vector3 circle2)
	{
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// Every collider met is gathered for the two filters.
		RaycastHit[] rayHits = Physics.CapsuleCastAll (circle1, circle2, radius, testRay.direction, testVector.magnitude);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// The name is checked first, and && skips the type test when the name differs.
				if (rayHits[i].collider.name.Equals (name) && rayHits[i].collider.GetType () == typeof(T))
					return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
			}
			
			// Returned when no collider passed both filters.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
	
	/// <summary>
	/// Backward capsule sweep on the layers in layerMask. The collider type must be exactly T, and the
	/// tag must also match when one is given.
	/// </summary>
	public static PhysicsHitStruct RegressiveCapsuleCast <T> (Collider source, Vector3 startPoint, Vector3 endPoint, float radius, int layerMask, string tag, Vector3 circle1, Vector3 circle2)
	{
		// Only this ray's direction, from endPoint toward startPoint, is used for the sweep.
		Ray testRay = new Ray (endPoint, startPoint - endPoint);
		Vector3 testVector = (startPoint - endPoint);
		
		float tempX = (testVector.x != 0) ? Mathf.Sign(testVector.x) : 0;
		float tempY = (testVector.y != 0) ? Mathf.Sign(testVector.y) : 0;
		float tempZ = (testVector.z != 0) ? Mathf.Sign(testVector.z) : 0;
		
		Vector3 tempVector = new Vector3 (tempX, tempY, tempZ);
		
		// One masked CapsuleCastAll serves both tag cases, so an empty tag still scans in array
		// order.
		RaycastHit[] rayHits = Physics.CapsuleCastAll (circle1, circle2, radius, testRay.direction, (endPoint - startPoint).magnitude, layerMask);
		
		if (rayHits.Length > 0) {
			for (int i = 0; i < rayHits.Length; i++) {
				// tag is fixed for the call, so every hit takes the same branch.
				if (tag != string.Empty) {
					if (rayHits[i].collider.tag.Equals (tag) && rayHits[i].collider.GetType () == typeof(T))
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				} else {
					if (rayHits[i].collider.GetType () == typeof(T))
						return new PhysicsHitStruct (rayHits[i].collider.transform, rayHits[i].point, tempVector);
				}
			}
			
			// Returned when the masked hits had no collider meeting the filters.
			return new PhysicsHitStruct (null, new Vector3(), tempVector);			
		} else {
			return new PhysicsHitStruct (null, new Vector3(), tempVector);
		}
	}
}
