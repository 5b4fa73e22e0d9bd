/*
 * Protobuf enum choosing between pending and current info.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021, 8981
#region Messages

public enum InfoType {
  /// <summary>
  /// Pending is 0, the default when the field is absent.
  /// </summary>
  [pbr::OriginalName("PENDING")] Pending = 0,
  [pbr::OriginalName("CURRENT")] Current = 1,
}
#endregion
