/*
 * Protobuf enums for a DFU exchange give the state of each step and the transfer type.
 * OriginalName maps each C# member back to its proto name.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021, 8981
#region Messages

/// <summary>
/// Status of each DFU step and attempt and when-idle update
/// </summary>
public enum DfuState {
  /// <summary>
  /// The numbers are what goes on the wire, so renumbering breaks peers. DfuInit, at 0, is what an
  /// absent field decodes as.
  /// </summary>
  [pbr::OriginalName("DFU_INIT")] DfuInit = 0,
  [pbr::OriginalName("DFU_WAITING_CMD")] DfuWaitingCmd = 1,
  [pbr::OriginalName("DFU_RCVING_DATA")] DfuRcvingData = 2,
  [pbr::OriginalName("DFU_VALIDATING")] DfuValidating = 3,
  [pbr::OriginalName("DFU_LOADING")] DfuLoading = 4,
  [pbr::OriginalName("DFU_ERROR")] DfuError = 5,
  [pbr::OriginalName("DFU_COMPLETE")] DfuComplete = 6,
}

/// <summary>
/// transfer types
/// </summary>
public enum TransferType {
  /// <summary>
  /// Fbuff is 0, so it is what a decoded message reports when no transfer type was sent.
  /// </summary>
  [pbr::OriginalName("FBUFF")] Fbuff = 0,
  [pbr::OriginalName("TARGET")] Target = 1,
}
#endregion
