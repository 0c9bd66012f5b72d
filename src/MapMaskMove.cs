/*
 * Moves this object along a curved path through two different random points of m_AnimPath, then
 * starts a new run from wherever it stopped, repeating forever. Update pins m_ChildTrans to its
 * starting world position every frame, so the child stays put while its parent moves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapMaskMove :MonoBehaviour
{
	[SerializeField]
	private Transform[] m_AnimPath;

	[SerializeField]
	private Transform m_ChildTrans;


	private Vector3 m_ChildTransPos;

	[SerializeField]
	float m_Speed = 2.0f; 

	void Start ()
	{
		m_ChildTransPos = m_ChildTrans.position;
		StartCoroutine (PlayAnim ());
	}

	void Update ()
	{
		m_ChildTrans.position = m_ChildTransPos;
	}

	private IEnumerator PlayAnim ()
	{
		List<Transform> tPath = new List<Transform> (m_AnimPath);

		Transform tTrans1 = tPath [Random.Range (0, tPath.Count)];
		Vector3 tMiddlePos = tTrans1.position;
		// Removing the middle point keeps the end point different from it, so m_AnimPath needs at
		// least two entries.
		tPath.Remove (tTrans1);

		Vector3 tEndPos = tPath [Random.Range (0, tPath.Count)].position;

		Vector3 tStartPos = transform.position;

		// LeanTween splines use the first and last points as control points, so the start and end
		// are each given twice.
		Vector3[] tPathv3 = { tStartPos, tStartPos, tMiddlePos, tEndPos, tEndPos };

		// Time is the straight-line length over speed: legs of 3 and 5 units at speed 2 take 4
		// seconds.
		float tTime = (Vector3.Distance (tStartPos, tMiddlePos) + Vector3.Distance (tEndPos, tMiddlePos)) / m_Speed;

		LeanTween.moveSpline (gameObject, tPathv3, tTime);

		yield return new WaitForSeconds (tTime);

		StartCoroutine (PlayAnim ());
	}
}
