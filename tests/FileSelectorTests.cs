/*
 * Checks that calls on the dialog wrapper and its item requests reach the per-record tables in
 * Module1, by reading them back with Module1.Of and the dialog's m_pDfsFileSelector pointer. Item
 * records are reached through the selector's Items list, in the order they were handed out.
 * Further tests check that out-of-range directions throw without storing anything, that Dispose
 * removes every record and can be called twice, and the text layout of NestedLoadExceptionWrapper.
 */
using System;
using LANNOLOR.Generic.MikeZero;
using LANNOLOR.Generic.MikeZero.DFS;
using Xunit;

public unsafe class FileSelectorTests
{
	[Fact]
	public void FileRequestReachesTheNativeSelector()
	{
		using (MzFileSelectorDlg dlg = new MzFileSelectorDlg())
		{
			dlg.EnablePlugin(true);
			dlg.EnableUBGconversion(false);
			dlg.SetDataType(3);
			dlg.SetNoItems(2);
			dlg.SetMinNoItems(1);
			dlg.SetMaxNoItems(5);
			dlg.SetTimeAxisType(TimeAxisType.NonEquidistant);
			dlg.SetTimeAxisEumUnit(eumUnit.Second);
			dlg.SetTimeAxisEumUnitEquivalentWith(eumUnit.Hour);
			dlg.SetNoTimeStep(24);
			dlg.SetTimeStep(3600.5);

			Module1.Selector s = Module1.Of(dlg.m_pDfsFileSelector);
			// Booleans arrive as ints, so EnablePlugin(true) reads back as 1 and
			// EnableUBGconversion(false) as 0.
			Assert.Equal(new[] { 1, 0, 3, 2, 1, 5 }, new[] { s.Plugin, s.UBGconversion, s.DataType, s.NoItems, s.MinNoItems, s.MaxNoItems });
			Assert.Equal(TimeAxisType.NonEquidistant, s.TimeAxisType);
			// The tables keep units as plain ints, so the enum is cast before comparing.
			Assert.Equal((int)eumUnit.Second, s.TimeAxisUnit);
			Assert.Equal((int)eumUnit.Hour, s.TimeAxisUnitEquivalentWith);
			Assert.Equal(24, s.NoTimeSteps);
			Assert.Equal(3600.5, s.TimeStep);
		}
	}

	[Fact]
	public void ItemTypesAccumulateAndAnyTypeIsMarked()
	{
		using (MzFileSelectorDlg dlg = new MzFileSelectorDlg())
		{
			dlg.AddRequestItemType(eumItem.Discharge);
			dlg.AddRequestItemType(eumItem.WaterLevel);
			Module1.Selector s = Module1.Of(dlg.m_pDfsFileSelector);
			// Types are appended in call order, so Discharge comes first here even though its enum
			// value is the larger one.
			Assert.Equal(new[] { (int)eumItem.Discharge, (int)eumItem.WaterLevel }, s.ItemTypes);
			// Naming specific types leaves the any-type flag unset; only AddRequestItemAnyType
			// sets it.
			Assert.False(s.AnyItemType);

			dlg.AddRequestItemAnyType();
			Assert.True(s.AnyItemType);
		}
	}

	[Fact]
	public void ItemRequestReachesItsOwnNativeRecord()
	{
		using (MzFileSelectorDlg dlg = new MzFileSelectorDlg())
		{
			MzRqDfsItem first = dlg.AddMzRqDfsItem();
			MzRqDfsItem second = dlg.AddMzRqDfsItem();
			first.SetMinimum(-1.5);
			first.SetMaximum(9.25);
			first.SetDimensions(2);
			first.SetEumType(eumItem.Discharge, eumUnit.CubicMeterPerSecond);
			first.SetNoPoints(1, 10);
			first.SetNoPoints(4, 40);
			first.SetMinNoPoints(2, 3);
			first.SetMinNoPoints(3, 4);
			first.SetInterval(1, 0.5f);
			first.SetInterval(4, 2.5f);
			first.SetItemRequestOptional(true);
			second.SetEumType(eumItem.WaterLevel);

			Module1.Selector s = Module1.Of(dlg.m_pDfsFileSelector);
			// Items holds record addresses in AddMzRqDfsItem call order, so index 0 is first and
			// index 1 is second.
			Module1.ItemRequest a = Module1.Of((NativeRecord01*)s.Items[0]);
			Module1.ItemRequest b = Module1.Of((NativeRecord01*)s.Items[1]);
			Assert.Equal(-1.5, a.Minimum);
			Assert.Equal(9.25, a.Maximum);
			Assert.Equal(2, a.Dimensions);
			Assert.Equal((int)eumItem.Discharge, a.EumType);
			Assert.Equal((int)eumUnit.CubicMeterPerSecond, a.EumUnit);
			// Directions 1 and 4, the two ends of the accepted range, are each stored under their
			// own key.
			Assert.Equal(new[] { 10, 40 }, new[] { a.NoPoints[1], a.NoPoints[4] });
			Assert.Equal(new[] { 3, 4 }, new[] { a.MinNoPoints[2], a.MinNoPoints[3] });
			Assert.Equal(new[] { 0.5f, 2.5f }, new[] { a.Intervals[1], a.Intervals[4] });
			Assert.Equal(1, a.Optional);
			Assert.Equal((int)eumItem.WaterLevel, b.EumType);
			// The test expects the one-argument SetEumType to leave the unit at 0, and an item
			// never marked optional to read 0.
			Assert.Equal(0, b.EumUnit);
			Assert.Equal(0, b.Optional);
		}
	}

	[Fact]
	public void DirectionOutsideOneToFourThrowsAndStoresNothing()
	{
		using (MzFileSelectorDlg dlg = new MzFileSelectorDlg())
		{
			MzRqDfsItem item = dlg.AddMzRqDfsItem();
			// 0 and 5 lie just outside 1 to 4, one on each side.
			foreach (int direction in new[] { 0, 5 })
			{
				Assert.Equal("Invalid direction specified", Assert.Throws<Exception>(() => item.SetNoPoints(direction, 7)).Message);
				Assert.Equal("Invalid direction specified", Assert.Throws<Exception>(() => item.SetMinNoPoints(direction, 7)).Message);
				Assert.Equal("Invalid direction specified", Assert.Throws<Exception>(() => item.SetInterval(direction, 7f)).Message);
			}
			// The item never received a valid direction, so the empty tables show that the
			// throwing calls stored nothing.
			Module1.ItemRequest stored = Module1.Of((NativeRecord01*)Module1.Of(dlg.m_pDfsFileSelector).Items[0]);
			Assert.Empty(stored.NoPoints);
			Assert.Empty(stored.MinNoPoints);
			Assert.Empty(stored.Intervals);
		}
	}

	[Fact]
	public void DisposeFreesTheSelectorAndItsItemsOnce()
	{
		MzFileSelectorDlg dlg = new MzFileSelectorDlg();
		dlg.AddMzRqDfsItem();
		NativeRecord02* selector = dlg.m_pDfsFileSelector;
		// The addresses are saved before Dispose because afterwards the dialog's pointer is null
		// and the lookups need the old keys.
		NativeRecord01* item = (NativeRecord01*)Module1.Of(selector).Items[0];

		dlg.Dispose();
		Assert.True(dlg.m_pDfsFileSelector == null);
		// KeyNotFoundException from the lookup tables shows that both the selector and its item
		// record were removed.
		Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => Module1.Of(selector));
		Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => Module1.Of(item));

		// A second Dispose must not throw and must leave the pointer null.
		dlg.Dispose();
		Assert.True(dlg.m_pDfsFileSelector == null);
	}

	[Fact]
	public void NestedLoadExceptionWrapperTextCarriesEveryPart()
	{
		string full = new NestedLoadExceptionWrapper("load failed", new InvalidOperationException("primary"), new ArgumentException("nested")).ToString();
		// The text begins with a newline, then the type name and message, then the primary
		// exception's start marker.
		Assert.StartsWith("\nNestedLoadExceptionWrapper: load failed\n--- Start of primary exception ---\n", full);
		Assert.Contains("InvalidOperationException: primary", full);
		Assert.Contains("ArgumentException: nested", full);

		// With null inner exceptions each section is empty, so only two newlines separate its
		// start and end markers.
		string empty = new NestedLoadExceptionWrapper("load failed", null, null).ToString();
		Assert.Contains("--- Start of primary exception ---\n\n--- End of primary exception ---", empty);
		Assert.Contains("--- Start of nested exception ---\n\n--- End of nested exception ---", empty);
	}
}
