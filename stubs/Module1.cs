// Stand-in for the module's native file selector code, which cannot be had here; it shows no
// dialog. Each record it hands out is unmanaged memory of the native record's size, and the values
// set on a record are kept beside it, in a table keyed by its address, for a caller to read back.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LANNOLOR.Generic.MikeZero.DFS;

internal static unsafe class Module1
{
	internal sealed class Selector
	{
		public int Plugin, UBGconversion, NoTimeSteps, DataType, NoItems, MinNoItems, MaxNoItems;
		public int TimeAxisUnit, TimeAxisUnitEquivalentWith;
		public double TimeStep;
		public TimeAxisType TimeAxisType;
		public bool AnyItemType;
		public readonly List<int> ItemTypes = new List<int>();
		public readonly List<IntPtr> Items = new List<IntPtr>();
	}

	internal sealed class ItemRequest
	{
		public double Minimum, Maximum;
		public int Dimensions, EumType, EumUnit, Optional;
		public readonly Dictionary<int, int> NoPoints = new Dictionary<int, int>();
		public readonly Dictionary<int, int> MinNoPoints = new Dictionary<int, int>();
		public readonly Dictionary<int, float> Intervals = new Dictionary<int, float>();
	}

	private static readonly Dictionary<IntPtr, Selector> selectors = new Dictionary<IntPtr, Selector>();

	private static readonly Dictionary<IntPtr, ItemRequest> items = new Dictionary<IntPtr, ItemRequest>();

	internal static Selector Of(NativeRecord02* s)
	{
		lock (selectors)
		{
			return selectors[(IntPtr)s];
		}
	}

	internal static ItemRequest Of(NativeRecord01* i)
	{
		lock (selectors)
		{
			return items[(IntPtr)i];
		}
	}

	/// <summary>Creates a selector record.</summary>
	internal static NativeRecord02* CreateFileSelector()
	{
		NativeRecord02* s = (NativeRecord02*)NativeMemory.AllocZeroed((nuint)sizeof(NativeRecord02));
		lock (selectors)
		{
			selectors.Add((IntPtr)s, new Selector());
		}
		return s;
	}

	/// <summary>Frees a selector record together with every item request record it handed out.</summary>
	internal static void DeleteFileSelector(NativeRecord02* s)
	{
		lock (selectors)
		{
			foreach (IntPtr item in selectors[(IntPtr)s].Items)
			{
				items.Remove(item);
				NativeMemory.Free((void*)item);
			}
			selectors.Remove((IntPtr)s);
		}
		NativeMemory.Free(s);
	}

	internal static void EnablePlugin(NativeRecord02* s, int enable) { Of(s).Plugin = enable; }

	internal static void EnableUBGconversion(NativeRecord02* s, int enable) { Of(s).UBGconversion = enable; }

	/// <summary>A new item request record, owned by the selector.</summary>
	internal static NativeRecord01* AddMzRqDfsItem(NativeRecord02* s)
	{
		NativeRecord01* i = (NativeRecord01*)NativeMemory.AllocZeroed((nuint)sizeof(NativeRecord01));
		lock (selectors)
		{
			selectors[(IntPtr)s].Items.Add((IntPtr)i);
			items.Add((IntPtr)i, new ItemRequest());
		}
		return i;
	}

	internal static void AddRequestItemType(NativeRecord02* s, int itemType) { Of(s).ItemTypes.Add(itemType); }

	internal static void AddRequestItemAnyType(NativeRecord02* s) { Of(s).AnyItemType = true; }

	internal static void SetNoTimeStep(NativeRecord02* s, int noTimeSteps) { Of(s).NoTimeSteps = noTimeSteps; }

	internal static void SetTimeStep(NativeRecord02* s, double timeStep) { Of(s).TimeStep = timeStep; }

	internal static void SetDataType(NativeRecord02* s, int dataType) { Of(s).DataType = dataType; }

	internal static void SetNoItems(NativeRecord02* s, int noItems) { Of(s).NoItems = noItems; }

	internal static void SetMinNoItems(NativeRecord02* s, int minNoItems) { Of(s).MinNoItems = minNoItems; }

	internal static void SetMaxNoItems(NativeRecord02* s, int maxNoItems) { Of(s).MaxNoItems = maxNoItems; }

	internal static void SetTimeAxisType(NativeRecord02* s, TimeAxisType type) { Of(s).TimeAxisType = type; }

	internal static void SetTimeAxisEumUnit(NativeRecord02* s, int unit) { Of(s).TimeAxisUnit = unit; }

	internal static void SetTimeAxisEumUnitEquivalentWith(NativeRecord02* s, int unit) { Of(s).TimeAxisUnitEquivalentWith = unit; }

	internal static void SetMinimum(NativeRecord01* i, double minimum) { Of(i).Minimum = minimum; }

	internal static void SetMaximum(NativeRecord01* i, double maximum) { Of(i).Maximum = maximum; }

	internal static void SetDimensions(NativeRecord01* i, int dimensions) { Of(i).Dimensions = dimensions; }

	internal static void SetEumType(NativeRecord01* i, int type, int unit)
	{
		ItemRequest item = Of(i);
		item.EumType = type;
		item.EumUnit = unit;
	}

	internal static void SetNoPoints(NativeRecord01* i, int direction, int noPoints) { Of(i).NoPoints[direction] = noPoints; }

	internal static void SetMinNoPoints(NativeRecord01* i, int direction, int minNoPoints) { Of(i).MinNoPoints[direction] = minNoPoints; }

	internal static void SetInterval(NativeRecord01* i, int direction, float interval) { Of(i).Intervals[direction] = interval; }

	internal static void SetItemRequestOptional(NativeRecord01* i, int optional) { Of(i).Optional = optional; }

	internal static void cpz(NativeRecord00* target, NativeRecord00* source) { *target = *source; }

	internal static void dwz(NativeRecord00* target) { *target = default(NativeRecord00); }
}
