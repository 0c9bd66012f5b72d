/*
 * Keeps the rate-us state: satisfaction points, the last version that reset them, the never-show
 * flag and when the prompt was last shown. Every change is saved at once.
 */
using System;

namespace TabTale
{
	public class RateUsStateData : IStateData
	{
		public int satisfactionPoints;
		public string lastUpdateVersion = "0";
		public bool neverShow;
		public DateTime lastDisplayed = DateTime.MinValue;
	}

	public class RateUsStateModel : StateModel<RateUsStateData>
	{
		public int SatisfactionPoints
		{
			get { return _data.satisfactionPoints; }
			set { _data.satisfactionPoints = value; Save(); }
		}

		public string LastUpdateVersion
		{
			get { return _data.lastUpdateVersion; }
			set { _data.lastUpdateVersion = value; Save(); }
		}

		public bool NeverShow
		{
			get { return _data.neverShow; }
			set { _data.neverShow = value; Save(); }
		}

		public DateTime LastDisplayed
		{
			get { return _data.lastDisplayed; }
		}
	}
}
