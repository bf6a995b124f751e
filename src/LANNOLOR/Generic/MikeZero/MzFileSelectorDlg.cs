/*
 * Wraps a native file-selector object in a managed, disposable class. The constructor gets a
 * native pointer from Module1.CreateFileSelector. Each configuration method passes that pointer
 * and its argument to a matching Module1 function, turning bools into 1 or 0 and most enum values
 * into ints. Item requests come back as MzRqDfsItem wrappers around native pointers. Dispose frees
 * the native object through DeleteFileSelector and leaves the pointer null.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using LANNOLOR.Generic.MikeZero.DFS;

namespace LANNOLOR.Generic.MikeZero
{
	public partial class MzFileSelectorDlg : IDisposable
	{
		private bool stateFlag;

		/// <summary>
		/// This instance owns the pointer. It is set in the constructor and cleared only by
		/// DeleteFileSelector, so freeing it anywhere else would make DeleteFileSelector free it a
		/// second time.
		/// </summary>
		public unsafe NativeRecord02* m_pDfsFileSelector;

		private static bool sharedFlag = false;

		public unsafe MzFileSelectorDlg()
		{
			this.m_pDfsFileSelector = Module1.CreateFileSelector();
		}

		/// <summary>
		/// Private alias for DeleteFileSelector, with the same once-only effect.
		/// </summary>
		private void Release()
		{
			this.DeleteFileSelector();
		}

		/// <summary>
		/// Frees the native selector and its item requests once; afterwards this does nothing.
		/// </summary>
		private unsafe void DeleteFileSelector()
		{
			// Release and Dispose(bool) both route here, so whichever runs first does the native
			// delete.
			if (this.m_pDfsFileSelector != null)
			{
				Module1.DeleteFileSelector(this.m_pDfsFileSelector);
				this.m_pDfsFileSelector = null;
			}
		}

		public unsafe void EnablePlugin([MarshalAs(UnmanagedType.U1)] bool bEnable)
		{
			// The native side takes an int flag, so the bool becomes 1 or 0. The U1 attribute
			// marshals the managed bool as one byte.
			Module1.EnablePlugin(this.m_pDfsFileSelector, bEnable ? 1 : 0);
		}

		public unsafe void EnableUBGconversion([MarshalAs(UnmanagedType.U1)] bool bEnable)
		{
			Module1.EnableUBGconversion(this.m_pDfsFileSelector, bEnable ? 1 : 0);
		}

		public unsafe MzRqDfsItem AddMzRqDfsItem()
		{
			// The returned native pointer is wrapped directly. MzRqDfsItem's Dispose frees
			// nothing, so the wrapper never releases the item.
			return new MzRqDfsItem((IntPtr)Module1.AddMzRqDfsItem(this.m_pDfsFileSelector));
		}

		public unsafe void AddRequestItemType(eumItem eum)
		{
			// Convert.ToInt32 on the enum gives its underlying numeric value, the same number a
			// cast gives.
			Module1.AddRequestItemType(this.m_pDfsFileSelector, Convert.ToInt32(eum));
		}

		public unsafe void AddRequestItemAnyType()
		{
			Module1.AddRequestItemAnyType(this.m_pDfsFileSelector);
		}

		public unsafe void SetNoTimeStep(int NoTimeStep)
		{
			Module1.SetNoTimeStep(this.m_pDfsFileSelector, NoTimeStep);
		}

		public unsafe void SetTimeStep(double TimeStep)
		{
			Module1.SetTimeStep(this.m_pDfsFileSelector, TimeStep);
		}

		public unsafe void SetDataType(int DataType)
		{
			Module1.SetDataType(this.m_pDfsFileSelector, DataType);
		}

		public unsafe void SetNoItems(int NoItems)
		{
			Module1.SetNoItems(this.m_pDfsFileSelector, NoItems);
		}

		public unsafe void SetMinNoItems(int MinNoItems)
		{
			Module1.SetMinNoItems(this.m_pDfsFileSelector, MinNoItems);
		}

		public unsafe void SetMaxNoItems(int MaxNoItems)
		{
			Module1.SetMaxNoItems(this.m_pDfsFileSelector, MaxNoItems);
		}

		public unsafe void SetTimeAxisType(TimeAxisType timeAxisType)
		{
			// Unlike the other enum setters, this one passes the TimeAxisType value without
			// converting it to int.
			Module1.SetTimeAxisType(this.m_pDfsFileSelector, timeAxisType);
		}

		public unsafe void SetTimeAxisEumUnit(eumUnit axisEumUnit)
		{
			Module1.SetTimeAxisEumUnit(this.m_pDfsFileSelector, (int)axisEumUnit);
		}

		public unsafe void SetTimeAxisEumUnitEquivalentWith(eumUnit axisEumUnit)
		{
			Module1.SetTimeAxisEumUnitEquivalentWith(this.m_pDfsFileSelector, (int)axisEumUnit);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The disposing flag is ignored, so the native object is freed the same way whoever
			// calls this.
			this.DeleteFileSelector();
		}

		public void Dispose()
		{
			this.Dispose(true);
			// Tells the GC not to run a finalizer for this object, because the native pointer has
			// already been released.
			GC.SuppressFinalize(this);
		}
	}
}
