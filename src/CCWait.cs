/*
 * Makes a coroutine wait until a span of unscaled time passes, so it keeps counting while
 * timeScale is zero.
 */
using UnityEngine;
using System.Collections;

public class CCWait : IEnumerator {

	float m_end;

	public CCWait (float time) {	
		m_end = Time.unscaledTime + time;
	}

	public object Current { 
		get { 
			return MoveNext();
		}
	}

	public bool MoveNext (){
		return Time.unscaledTime < m_end;
	}

	public void Reset () {  
		m_end = 0;
	}
}
