/*
 * Holds hours, minutes and seconds as bindable EZData properties; views bind to the Property
 * objects, and the plain accessors read and write through them.
 */
using EZData;

namespace com.Lorvoro.PuzzleBattle
{
	public class TimeData : Context
	{
		private readonly Property<int> _privateTotalHoursProperty = new Property<int>();
		public Property<int> TotalHoursProperty
		{
			get { return _privateTotalHoursProperty;}
		}
		public int TotalHours
		{
			get 
			{ 
				return TotalHoursProperty.GetValue(); 
			}
			set 
			{ 
				// Hours are capped at 99, so 150 is stored as 99; negative values are not clamped,
				// and minutes and seconds are stored as given.
				TotalHoursProperty.SetValue((value > 99)?99:value); 
			}
		}
		
		private readonly Property<int> _privateMinutesProperty = new Property<int>();
		public Property<int> MinutesProperty
		{
			get { return _privateMinutesProperty;}
		}
		public int Minutes
		{
			get { return MinutesProperty.GetValue(); }
			set { MinutesProperty.SetValue(value); }
		}

		private readonly Property<int> _privateSecondsProperty = new Property<int>();
		public Property<int> SecondsProperty
		{
			get { return _privateSecondsProperty;}
		}
		public int Seconds
		{
			get { return SecondsProperty.GetValue(); }
			set { SecondsProperty.SetValue(value); }
		}
	}
}
