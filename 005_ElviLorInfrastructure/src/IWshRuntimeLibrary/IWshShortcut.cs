/*
 * COM interop declaration of the Windows Script Host shortcut object: set TargetPath, Description
 * and IconLocation, then call Save to write the shortcut.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
	/// <summary>
	/// IDispatch-based, so each member is reached by its DispId rather than by vtable slot; the
	/// Guid must match the registered interface.
	/// </summary>
	[ComImport]
	[Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
	[TypeIdentifier]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("FullName")]
	public interface IWshShortcut
	{
		[DispId(1001)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[param: In]
		[param: MarshalAs(UnmanagedType.BStr)]
		string Description { [DispId(1001)]
		[return: MarshalAs(UnmanagedType.BStr)]
		get; [DispId(1001)]
		[param: In]
		[param: MarshalAs(UnmanagedType.BStr)]
		set; }

		[DispId(1003)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[param: In]
		[param: MarshalAs(UnmanagedType.BStr)]
		string IconLocation { [DispId(1003)]
		[return: MarshalAs(UnmanagedType.BStr)]
		get; [DispId(1003)]
		[param: In]
		[param: MarshalAs(UnmanagedType.BStr)]
		set; }

		[DispId(1005)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[param: In]
		[param: MarshalAs(UnmanagedType.BStr)]
		string TargetPath { [DispId(1005)]
		[return: MarshalAs(UnmanagedType.BStr)]
		get; [DispId(1005)]
		[param: In]
		[param: MarshalAs(UnmanagedType.BStr)]
		set; }

		/// <summary>
		/// Property changes are written out only when Save is called.
		/// </summary>
		[DispId(2001)]
		void Save();

	}

}
