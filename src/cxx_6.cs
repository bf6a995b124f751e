/*
 * Holds support types for a native C++ module. It defines exception types whose texts speak of a
 * module failing to load, and one of them also carries a second exception raised after the first.
 * ExitSafeEventStack is a process-wide singleton built by its static constructor. Callers push
 * handlers through AddUnloadHandler, and OnUnload later invokes them under the same lock when the
 * application domain unloads or the process exits. The remaining structs are opaque blocks: each
 * sets a byte size and holds one private field, and some also declare nested structs of the same
 * kind.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

/// <summary>
/// Serializable plus the protected (SerializationInfo, StreamingContext) constructor let this
/// exception be serialized and rebuilt, for example across an application domain boundary.
/// </summary>
[Serializable]
internal class ModuleLoadException : Exception
{
	protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}

	/// <summary>
	/// Only passes the message and cause on to Exception, with no extra state.
	/// </summary>
	public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
	{
	}

	public ModuleLoadException(string message) : base(message)
	{
	}
}

/// <summary>
/// Has the same constructor set as ModuleLoadException and is the base of
/// NestedLoadExceptionWrapper.
/// </summary>
[Serializable]
internal class NestedLoadException : Exception
{
	public const string NestedExceptionNotice = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

	protected NestedLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}

	public NestedLoadException(string message, Exception innerException) : base(message, innerException)
	{
	}

	public NestedLoadException(string message) : base(message)
	{
	}
}

[Serializable]
internal class NestedLoadExceptionWrapper : NestedLoadException
{
	/// <summary>
	/// ToString fills the placeholders: {0} is the runtime type, {1} the message, {2} the inner
	/// (primary) exception text and {3} the nested exception text.
	/// </summary>
	private const string FormatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

	private Exception nestedException;

	/// <summary>
	/// Reads back the value GetObjectData stored under "NestedException". The two keys must match,
	/// or GetValue throws when the exception is deserialized.
	/// </summary>
	protected NestedLoadExceptionWrapper(SerializationInfo info, StreamingContext context) : base(info, context)
	{
		this.NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
	}

	/// <summary>
	/// The inner exception is the primary failure, and nested is the one raised afterwards. Either
	/// may be null.
	/// </summary>
	public NestedLoadExceptionWrapper(string message, Exception innerException, Exception nested) : base(message, innerException)
	{
		this.NestedException = nested;
	}

	/// <summary>
	/// The setter is public, so the nested exception can be swapped after construction, and
	/// GetObjectData and ToString use the current value.
	/// </summary>
	public Exception NestedException
	{
		get
		{
			return this.nestedException;
		}
		set
		{
			this.nestedException = value;
		}
	}

	[SecurityCritical]
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// The base call stores the message, inner exception and stack data before the nested
		// exception is added under its own key.
		base.GetObjectData(info, context);
		info.AddValue("NestedException", this.NestedException, typeof(Exception));
	}

	/// <summary>
	/// Builds a four-part report in which any null part becomes an empty string. For example,
	/// message "load failed", no inner exception and a nested exception give a header with the type
	/// and "load failed", an empty primary block, and the nested exception's ToString text inside
	/// the nested block.
	/// </summary>
	public override string ToString()
	{
		string result;
		string result2;
		if (base.InnerException != null)
		{
			result = base.InnerException.ToString();
		}
		else
		{
			result = string.Empty;
		}
		if (this.NestedException != null)
		{
			result2 = this.NestedException.ToString();
		}
		else
		{
			result2 = string.Empty;
		}
		object[] args = new object[4];
		// GetType returns the runtime type, so a subclass prints its own name.
		args[0] = base.GetType();
		string result3;
		if (base.Message != null)
		{
			result3 = base.Message;
		}
		else
		{
			result3 = string.Empty;
		}
		args[1] = result3;
		string result4;
		// result is already non-null unless InnerException.ToString itself returned null, which
		// this check covers.
		if (result != null)
		{
			result4 = result;
		}
		else
		{
			result4 = string.Empty;
		}
		args[2] = result4;
		string result5;
		if (result2 != null)
		{
			result5 = result2;
		}
		else
		{
			result5 = string.Empty;
		}
		args[3] = result5;
		// string.Format receives four non-null arguments, matching the four placeholders.
		return string.Format(FormatString, args);
	}
}

/// <summary>
/// Derives from the non-generic Stack, so entries are objects. OnUnload casts each one to
/// EventHandler, and AddUnloadHandler is the only push shown.
/// </summary>
internal class ExitSafeEventStack : Stack
{
	/// <summary>
	/// This static lock is shared by AddUnloadHandler and OnUnload, so a push from another thread
	/// waits until enumeration ends.
	/// </summary>
	private static object syncRoot;

	/// <summary>
	/// The single instance, created by the static constructor.
	/// </summary>
	internal static ExitSafeEventStack Instance;

	[SecuritySafeCritical]
	internal void AddUnloadHandler(EventHandler handler)
	{
		bool flag = false;
		// Marks the following try as a constrained execution region, so its finally, which
		// releases the lock, is prepared in advance and still runs under failures such as thread
		// aborts.
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			RuntimeHelpers.PrepareConstrainedRegions();
			// Sets flag to true only once the lock is really taken, so the finally exits the
			// monitor only if it was entered.
			Monitor.Enter(ExitSafeEventStack.syncRoot, ref flag);
			// Prepares the handler ahead of time so OnUnload can invoke it inside its constrained
			// region.
			RuntimeHelpers.PrepareDelegate(handler);
			base.Push(handler);
		}
		finally
		{
			if (flag)
			{
				Monitor.Exit(ExitSafeEventStack.syncRoot);
			}
		}
	}

	[SecurityCritical]
	static ExitSafeEventStack()
	{
		ExitSafeEventStack.syncRoot = new object();
		ExitSafeEventStack.Instance = new ExitSafeEventStack();
	}

	[SecuritySafeCritical]
	private ExitSafeEventStack()
	{
		// One delegate is subscribed to both DomainUnload and ProcessExit. If both are raised,
		// OnUnload runs every handler again, because it never pops entries.
		EventHandler value = new EventHandler(this.OnUnload);
		AppDomain.CurrentDomain.DomainUnload += value;
		AppDomain.CurrentDomain.ProcessExit += value;
	}

	[PrePrepareMethod, SecurityCritical]
	private void OnUnload(object sender, EventArgs e)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			RuntimeHelpers.PrepareConstrainedRegions();
			Monitor.Enter(ExitSafeEventStack.syncRoot, ref flag);
			// Stack enumerates from top to bottom, so handlers run in reverse order of
			// registration: pushing A and then B invokes B first, then A.
			IEnumerator enumerator = base.GetEnumerator();
			try
			{
				// A handler that throws ends the loop and skips the remaining handlers. The
				// finally blocks still dispose the enumerator and release the lock.
				while (enumerator.MoveNext())
				{
					((EventHandler)enumerator.Current).Invoke(sender, e);
				}
			}
			finally
			{
				// The enumerator is disposed only if it implements IDisposable. Otherwise nothing
				// is done.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		finally
		{
			// Same rule as in AddUnloadHandler: exit the monitor only if Enter set the flag.
			if (flag)
			{
				Monitor.Exit(ExitSafeEventStack.syncRoot);
			}
		}
	}
}

/// <summary>
/// Carries no message or inner exception, since only the default and serialization constructors
/// exist.
/// </summary>
[Serializable]
internal class ModuleException : Exception
{
	protected ModuleException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}

	public ModuleException()
	{
	}
}

/// <summary>
/// Size fixes the block at 60 bytes. The single int is never read and only sets 4-byte alignment.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 60), NativeCppClass]
internal struct NativeRecord04
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 52), NativeCppClass]
internal struct NativeRecord05
{
	private int data;
}

/// <summary>
/// UnsafeValueType marks the struct as holding a buffer that could be overrun, which asks the
/// runtime to add stack-overrun checks for locals of this type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass, UnsafeValueType]
internal struct NativeRecord06
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass, UnsafeValueType]
internal struct NativeRecord07
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 30), UnsafeValueType, NativeCppClass]
internal struct NativeRecord08
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass]
internal struct NativeRecord09
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct NativeRecord10
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativeRecord03
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 27), UnsafeValueType, NativeCppClass]
internal struct NativeRecord11
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
internal struct NativeRecord12
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 33), UnsafeValueType, NativeCppClass]
internal struct NativeRecord13
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct NativeRecord14
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
internal struct NativeRecord15
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 44), NativeCppClass]
internal struct NativeRecord16
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 34), UnsafeValueType, NativeCppClass]
internal struct NativeRecord17
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 41), UnsafeValueType, NativeCppClass]
internal struct NativeRecord18
{
	private long data;
}

/// <summary>
/// At 4304 bytes this is the largest block in this file, so a local of this type takes that much
/// stack.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4304), UnsafeValueType, NativeCppClass]
internal struct NativeRecord20
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 64), NativeCppClass]
internal struct NativeRecord21
{
	private long data;
}

/// <summary>
/// The nested 8-byte records are declared types, not stored fields, so they add nothing to the 704
/// bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 704), NativeCppClass, UnsafeValueType]
internal struct NativeRecord22
{
	private long data;

	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
	internal struct NativeRecord23
	{
		private long data;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
	internal struct NativeRecord24
	{
		private long data;
	}
}

[StructLayout(LayoutKind.Sequential, Size = 288), NativeCppClass]
internal struct NativeRecord25
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48), NativeCppClass]
internal struct NativeRecord49
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 18), UnsafeValueType, NativeCppClass]
internal struct NativeRecord27
{
	private short data;
}

[StructLayout(LayoutKind.Sequential, Size = 216), NativeCppClass]
internal struct NativeRecord28
{
	private long data;

	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
	internal struct NativeRecord29
	{
		private long data;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
	internal struct NativeRecord30
	{
		private long data;
	}
}

[StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass]
internal struct NativeRecord31
{
	private long data;

	/// <summary>
	/// CLSCompliant(false) marks this public nested struct as outside the Common Language
	/// Specification, so CLS checks do not flag it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8), CLSCompliant(false), NativeCppClass]
	public struct NativeRecord32
	{
		private int data;
	}
}

[StructLayout(LayoutKind.Sequential, Size = 248), NativeCppClass]
internal struct NativeRecord33
{
	private long data;

	[StructLayout(LayoutKind.Sequential, Size = 8), CLSCompliant(false), NativeCppClass]
	public struct NativeRecord34
	{
		private long data;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, CLSCompliant(false)]
	public struct NativeRecord35
	{
		private long data;
	}
}

[StructLayout(LayoutKind.Sequential, Size = 384), NativeCppClass, UnsafeValueType]
internal struct NativeRecord36
{
	private long data;

	/// <summary>
	/// Explicit layout with FieldOffset(0) places the field at the very start of the 8 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 8), NativeCppClass]
	internal struct NativeRecord37
	{
		[FieldOffset(0)]
		private long data;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8), CLSCompliant(false), NativeCppClass]
	public struct NativeRecord38
	{
		private long data;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, CLSCompliant(false)]
	public struct NativeRecord39
	{
		private long data;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8), CLSCompliant(false), NativeCppClass]
	public struct NativeRecord40
	{
		private long data;
	}

	[CLSCompliant(false), NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 8)]
	public struct NativeRecord41
	{
		private long data;
	}

	[NativeCppClass, CLSCompliant(false), StructLayout(LayoutKind.Sequential, Size = 8)]
	public struct NativeRecord42
	{
		private long data;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, CLSCompliant(false)]
	public struct NativeRecord43
	{
		private long data;
	}

	[CLSCompliant(false), StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
	public struct NativeRecord44
	{
		private long data;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8), CLSCompliant(false), NativeCppClass]
	public struct NativeRecord45
	{
		private long data;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass, CLSCompliant(false)]
	public struct NativeRecord46
	{
		private long data;
	}
}

[StructLayout(LayoutKind.Sequential, Size = 16), UnsafeValueType, NativeCppClass]
internal struct NativeRecord47
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeRecord48
{
	private int data;
}

/// <summary>
/// The declared size equals the single int field, so here Size adds no extra space.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct NativeRecord50
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct NativeRecord51
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeRecord52
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeRecord53
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass]
internal struct NativeRecord54
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass, UnsafeValueType]
internal struct NativeRecord55
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeRecord56
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 216), NativeCppClass]
internal struct NativeRecord57
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 72), UnsafeValueType, NativeCppClass]
internal struct NativeRecord58
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativeRecord59
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass, UnsafeValueType]
internal struct NativeRecord60
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 80), NativeCppClass]
internal struct NativeRecord61
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct NativeRecord62
{
	private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass]
internal struct NativeRecord63
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeRecord64
{
	private long data;
}

/// <summary>
/// The two nested 8-byte records, like those in NativeRecord22, do not count toward the 64 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64), NativeCppClass]
internal struct NativeRecord65
{
	private long data;

	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
	internal struct NativeRecord66
	{
		private long data;
	}

	[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
	internal struct NativeRecord67
	{
		private long data;
	}
}

[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass]
internal struct NativeRecord68
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeRecord69
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct NativeRecord70
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativeRecord71
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass]
internal struct NativeRecord73
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativeRecord72
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativeRecord74
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativeRecord75
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeRecord76
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativeRecord78
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct NativeRecord79
{
	private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct NativeRecord80
{
	private long data;
}

/// <summary>
/// An opaque 488-byte block. With no public members, managed code can size it and point to it but
/// cannot read it.
/// </summary>
[UnsafeValueType, NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 488)]
internal struct NativeRecord19
{
	private long data;
}
