/*
 * Wraps one native item-request record. Callers can set its minimum and maximum, dimensions, EUM
 * type, optional flag, and per-direction point counts and intervals. Each call passes the raw
 * pointer to a Module1 function. Instances come from MzFileSelectorDlg.AddMzRqDfsItem, and the
 * wrapper never frees the pointer, because Dispose and Cleanup have empty bodies.
 */
using System;
using System.Runtime.InteropServices;

namespace LANNOLOR.Generic.MikeZero
{
	public class MzRqDfsItem : IDisposable
	{
		unsafe private NativeRecord01* nativeItem;

		/// <summary>
		/// The pointer is taken as given, with no null check, so IntPtr.Zero becomes a null pointer
		/// that every setter passes on.
		/// </summary>
		public unsafe MzRqDfsItem(IntPtr ptr)
		{
			this.nativeItem = (NativeRecord01*)ptr.ToPointer();
		}

		private void Cleanup()
		{
		}

		public unsafe void SetMinimum(double Minimum)
		{
			Module1.SetMinimum(this.nativeItem, Minimum);
		}

		public unsafe void SetMaximum(double Maximum)
		{
			Module1.SetMaximum(this.nativeItem, Maximum);
		}

		public unsafe void SetDimensions(int Dimensions)
		{
			Module1.SetDimensions(this.nativeItem, Dimensions);
		}

		public unsafe void SetEumType(eumItem eumType, eumUnit eumUnit)
		{
			Module1.SetEumType(this.nativeItem, Convert.ToInt32(eumType), Convert.ToInt32(eumUnit));
		}

		public unsafe void SetEumType(eumItem eumType)
		{
			// This one-argument overload sends 0 in place of a unit value.
			Module1.SetEumType(this.nativeItem, Convert.ToInt32(eumType), 0);
		}

		public unsafe void SetNoPoints(int Direction, int NoPoints)
		{
			// Direction must be 1 to 4 inclusive. A value such as 0 or 5 throws a plain Exception
			// before any native call, so nothing changes.
			if (Direction >= 1 && Direction <= 4)
			{
				Module1.SetNoPoints(this.nativeItem, Direction, NoPoints);
				return;
			}
			throw new Exception("Invalid direction specified");
		}

		public unsafe void SetMinNoPoints(int Direction, int MinNoPoints)
		{
			// Uses the same 1-to-4 direction check as SetNoPoints.
			if (Direction >= 1 && Direction <= 4)
			{
				Module1.SetMinNoPoints(this.nativeItem, Direction, MinNoPoints);
				return;
			}
			throw new Exception("Invalid direction specified");
		}

		public unsafe void SetInterval(int Direction, float Interval)
		{
			if (Direction >= 1 && Direction <= 4)
			{
				// The interval is passed as a float, unlike the double minimum and maximum.
				Module1.SetInterval(this.nativeItem, Direction, Interval);
				return;
			}
			throw new Exception("Invalid direction specified");
		}

		public unsafe void SetItemRequestOptional([MarshalAs(UnmanagedType.U1)] bool bOptional)
		{
			Module1.SetItemRequestOptional(this.nativeItem, bOptional ? 1 : 0);
		}

		/// <summary>
		/// Empty body, so disposing leaves nativeItem set.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
