/*
 * Wraps a native allocator object behind a handle and exposes static native Alloc and Free calls
 * keyed by pool id. Dispose, called directly or by the finalizer, deletes the native object only
 * when this wrapper owns it, then zeroes the handle so repeat calls do nothing.
 */
using System;
using System.Runtime.InteropServices;

public class AkArrayAllocatorAlignedSimd : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal AkArrayAllocatorAlignedSimd(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public AkArrayAllocatorAlignedSimd() : this(AkSoundEnginePINVOKE.CSharp_new_AkArrayAllocatorAlignedSimd(), true) {
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so native calls receive a null pointer instead of
  /// failing here.
  /// </summary>
  internal static HandleRef getCPtr(AkArrayAllocatorAlignedSimd obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~AkArrayAllocatorAlignedSimd() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          AkSoundEnginePINVOKE.CSharp_delete_AkArrayAllocatorAlignedSimd(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public static IntPtr Alloc(int in_poolId, uint in_uSize) {
    return AkSoundEnginePINVOKE.CSharp_AkArrayAllocatorAlignedSimd_Alloc(in_poolId, in_uSize);
  }

  public static void Free(int in_poolId, IntPtr in_pAddress) {
    AkSoundEnginePINVOKE.CSharp_AkArrayAllocatorAlignedSimd_Free(in_poolId, in_pAddress);
  }
}
