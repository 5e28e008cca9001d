/*
 * Declares the COM interface for a shortcut object, so .NET code can read its full name, read and
 * write its description and target path, and call Save. The runtime dispatches each member to the
 * COM object by the DispId on it. TypeIdentifier marks the interface as type-equivalent to a
 * matching interop declaration.
 */
namespace IWshRuntimeLibrary
{
	using Microsoft.CSharp.RuntimeBinder;
	using System;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;
	using System.Security;

	[ComImport, Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), TypeIdentifier, DefaultMember("FullName")]
	public interface IWshShortcut
	{
		[DispId(0)]
		string FullName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] get; }

		/// <summary>
		/// Getter and setter share one DispId, so both reach the same dispatch member; strings
		/// cross as BSTRs in both directions.
		/// </summary>
		[DispId(0x3e9)]
		string Description { [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x3e9)] set; [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3e9)] get; }

		[DispId(0x3ed)]
		string TargetPath { [MethodImpl(MethodImplOptions.InternalCall)] [param: MarshalAs(UnmanagedType.BStr), In] [DispId(0x3ed)] set; [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3ed)] get; }

		/// <summary>
		/// Values given to the setters are written out when Save is called.
		/// </summary>
		[DispId(0x7d1), MethodImpl(MethodImplOptions.InternalCall)]
		void Save();
	}
}
