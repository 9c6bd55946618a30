/*
 * Carries one region's number plus an optional state and times. Each constructor sets only its own
 * subset, so any time a constructor skips reads 0 and a skipped state reads its enum default.
 * regionData calls TableRegion.GetData on every access.
 */
namespace Creatures
{
	public class RegionSimpleData : DataStructBase
	{
		private int		_regionNo = -1;
		private RegionState	_state;

		private long	_endTime;
		private long	_startTime;
		private long	_remainTime;

		private ClearRegionState _clearState;

		public RegionSimpleData(int no)
		{
			_regionNo = no;
		}

		public RegionSimpleData(int no, long endTime)
		{
			_regionNo = no;
			_endTime = endTime;
		}
		
		public RegionSimpleData(int no, long endTime, long startTime, long remainTime)
		{
			_regionNo = no;
			_endTime = endTime;
			_startTime = startTime;
			_remainTime = remainTime;
		}

		public RegionSimpleData(int no, RegionState state)
		{
			_regionNo = no;
			_state = state;
		}

		public int		regionNo { get { return _regionNo; } }
		public TableRegionData regionData { get { return TableRegion.GetData(_regionNo); } }

		public RegionState	state { get { return _state; } }
		public long	endTime { get { return _endTime; } }
		public long	startTime { get { return _startTime; } }
		public long	remainTime { get { return _remainTime; } }
	}
}
