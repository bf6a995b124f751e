/*
 * Configures a selector dialog for a request: two accepted item types, an equidistant time axis in
 * seconds, 48 steps, one to three items, and one item request with a value range, a type and point
 * counts per direction. Each setting is printed as it is made. Leaving the using block disposes
 * the dialog, which frees the selector and the item it handed out.
 */
using System;
using LANNOLOR.Generic.MikeZero;
using LANNOLOR.Generic.MikeZero.DFS;

using (MzFileSelectorDlg dlg = new MzFileSelectorDlg())
{
	dlg.EnablePlugin(true);
	Console.WriteLine("plugin: on");
	dlg.AddRequestItemType(eumItem.WaterLevel);
	dlg.AddRequestItemType(eumItem.Discharge);
	Console.WriteLine("item types: WaterLevel, Discharge");
	dlg.SetTimeAxisType(TimeAxisType.Equidistant);
	dlg.SetTimeAxisEumUnit(eumUnit.Second);
	Console.WriteLine("time axis: Equidistant, in Second");
	dlg.SetNoTimeStep(48);
	dlg.SetTimeStep(1800);
	Console.WriteLine("time steps: 48 of 1800");
	dlg.SetMinNoItems(1);
	dlg.SetMaxNoItems(3);
	Console.WriteLine("items: 1 to 3");

	MzRqDfsItem item = dlg.AddMzRqDfsItem();
	item.SetMinimum(0);
	item.SetMaximum(250);
	Console.WriteLine("item range: 0 to 250");
	item.SetEumType(eumItem.Discharge, eumUnit.CubicMeterPerSecond);
	Console.WriteLine("item type: Discharge in CubicMeterPerSecond");
	item.SetNoPoints(1, 100);
	item.SetNoPoints(2, 50);
	Console.WriteLine("item points: 100 in direction 1, 50 in direction 2");
	item.SetItemRequestOptional(true);
	Console.WriteLine("item optional: yes");
	try
	{
		// Direction 5 lies outside 1 to 4, so this call throws and the catch prints its message,
		// which the tests expect to be "Invalid direction specified".
		item.SetNoPoints(5, 10);
	}
	catch (Exception e)
	{
		Console.WriteLine("direction 5: " + e.Message);
	}
}
