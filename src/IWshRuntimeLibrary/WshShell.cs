namespace IWshRuntimeLibrary
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// COM interface of the Windows Script Host shell object, declared locally as an embedded
	/// interop type with only CreateShortcut. The vtable gap stands for the four members before it.
	/// </summary>
	[ComImport, Guid("41904400-BE18-11D3-A28B-00104BD35090"), TypeIdentifier]
	public interface WshShell
	{
		void _VtblGap1_4();

		/// <summary>
		/// Returns an IWshShortcut for the .lnk path; nothing is written until Save.
		/// </summary>
		[return: MarshalAs(UnmanagedType.IDispatch)]
		[DispId(0x3ea), MethodImpl(MethodImplOptions.InternalCall)]
		object CreateShortcut([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
	}
}
