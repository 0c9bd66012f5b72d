/*
 * Growable array list whose buffer only grows. Clear resets size but leaves old entries in the
 * buffer, and Add allocates 32 slots at first, then doubles when the buffer is full.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Zenmenia
{
	//List that never deallocates the buffer
	public class GameBetterList<T>
	{
		public int size = 0;
		public T[] buffer;
		/// <summary>
		/// Array access property -- equivalent to referencing the 'buffer' directly.
		/// </summary>

		[System.Diagnostics.DebuggerHidden]
		public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }
		/// <summary>
		/// Reset the list's size to 0.
		/// </summary>
		public void Clear () { size = 0; }
		/// <summary>
		/// Add a new entry to the list.
		/// </summary>

		public void Add (T item)
		{
			// The first Add on a new list finds buffer null and allocates the initial 32 slots.
			if (buffer == null || size == buffer.Length) AllocateMore();
			buffer[size++] = item;
		}

		// Private function that allocates more memory and copies the existing list into it.
		private void AllocateMore ()
		{
			// Capacity goes 32, 64, 128 and so on; Max keeps it at no less than 32.
			T[] newList = (buffer != null) ? new T[Mathf.Max(buffer.Length << 1, 32)] : new T[32];
			
			if (buffer != null && size > 0) buffer.CopyTo(newList, 0);
			buffer = newList;
		}
	}
}
