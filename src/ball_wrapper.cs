/*
 * Declares opaque fixed-size blocks that stand for native objects. NativeRecord01 and
 * NativeRecord02 are the pointer targets used by MzRqDfsItem and MzFileSelectorDlg. NativeRecord00
 * adds static copy and clear helpers that forward to Module1.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Size reserves 312 bytes. The single private long is never read and only sets 8-byte alignment.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 312), NativeCppClass, UnsafeValueType]
internal struct NativeRecord01
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 1520), UnsafeValueType, NativeCppClass]
public struct NativeRecord02
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeRecord00
{
	private long data;

	[SpecialName]
	public unsafe static void CopyFrom(NativeRecord00* target, NativeRecord00* source)
	{
		Module1.cpz(target, source);
	}

	[SpecialName]
	public unsafe static void Clear(NativeRecord00* target)
	{
		Module1.dwz(target);
	}
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativeRecord26
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 56), NativeCppClass, UnsafeValueType]
internal struct NativeRecord77
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 112), NativeCppClass]
internal struct NativeRecord81
{
	private long data;

	[StructLayout(LayoutKind.Explicit, Size = 8), NativeCppClass]
	internal struct NativeRecord82
	{
		[FieldOffset(0)]
		private long data;
	}
}
