// Stand-in for the Wwise sound engine: AkSoundEnginePINVOKE, the native entry points of the array allocators, on this process's unmanaged memory.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The allocator entry points without a native library: allocator objects and the blocks they
/// hand out are real unmanaged memory of the process. The pool id chooses nothing here: the
/// process heap stands for every pool.
/// </summary>
public static unsafe class AkSoundEnginePINVOKE
{
	private const int SimdAlignment = 16;

	public static IntPtr CSharp_new_AkArrayAllocatorDefault()
	{
		return Marshal.AllocHGlobal(1);
	}

	public static void CSharp_delete_AkArrayAllocatorDefault(HandleRef jarg1)
	{
		Marshal.FreeHGlobal(jarg1.Handle);
	}

	public static IntPtr CSharp_AkArrayAllocatorDefault_Alloc(int jarg1, uint jarg2)
	{
		return Marshal.AllocHGlobal((nint)jarg2);
	}

	public static void CSharp_AkArrayAllocatorDefault_Free(int jarg1, IntPtr jarg2)
	{
		Marshal.FreeHGlobal(jarg2);
	}

	public static IntPtr CSharp_new_AkArrayAllocatorAlignedSimd()
	{
		return Marshal.AllocHGlobal(1);
	}

	public static void CSharp_delete_AkArrayAllocatorAlignedSimd(HandleRef jarg1)
	{
		Marshal.FreeHGlobal(jarg1.Handle);
	}

	public static IntPtr CSharp_AkArrayAllocatorAlignedSimd_Alloc(int jarg1, uint jarg2)
	{
		return (IntPtr)NativeMemory.AlignedAlloc(jarg2, SimdAlignment);
	}

	public static void CSharp_AkArrayAllocatorAlignedSimd_Free(int jarg1, IntPtr jarg2)
	{
		NativeMemory.AlignedFree((void*)jarg2);
	}
}
