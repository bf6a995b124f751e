// Stand-ins for the outside unit library (eumItem, eumUnit) and file-format library (TimeAxisType)
// that the wrapper uses. Only the few members that the tests and the example use, with names and
// values of this project's own.
namespace LANNOLOR.Generic.MikeZero
{
	public enum eumItem
	{
		WaterLevel = 1,
		Discharge = 2
	}

	public enum eumUnit
	{
		Meter = 10,
		CubicMeterPerSecond = 11,
		Second = 20,
		Hour = 21
	}
}

namespace LANNOLOR.Generic.MikeZero.DFS
{
	public enum TimeAxisType
	{
		Equidistant = 1,
		NonEquidistant = 2
	}
}
