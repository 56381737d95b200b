/*
 * Holds a native allocator object by handle with an ownership flag and offers static native Alloc
 * and Free calls keyed by pool id. Disposal deletes the native object only when owned and leaves a
 * zero handle behind.
 */
using System;
using System.Runtime.InteropServices;

public class AkArrayAllocatorDefault : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal AkArrayAllocatorDefault(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  public AkArrayAllocatorDefault() : this(AkSoundEnginePINVOKE.CSharp_new_AkArrayAllocatorDefault(), true) {
  }

  internal static HandleRef getCPtr(AkArrayAllocatorDefault obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~AkArrayAllocatorDefault() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          AkSoundEnginePINVOKE.CSharp_delete_AkArrayAllocatorDefault(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Suppressing finalization means an explicit Dispose is not followed by the finalizer
      // running it again.
      GC.SuppressFinalize(this);
    }
  }

  public static IntPtr Alloc(int in_poolId, uint in_uSize) {
    return AkSoundEnginePINVOKE.CSharp_AkArrayAllocatorDefault_Alloc(in_poolId, in_uSize);
  }

  public static void Free(int in_poolId, IntPtr in_pAddress) {
    AkSoundEnginePINVOKE.CSharp_AkArrayAllocatorDefault_Free(in_poolId, in_pAddress);
  }
}
