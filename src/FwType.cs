/*
 * Protobuf enum naming firmware kinds; OriginalName keeps each member's proto name.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

#region Messages
public enum FwType {
  /// <summary>
  /// Controller is 0, so a message with no firmware type set decodes as Controller.
  /// </summary>
  [pbr::OriginalName("CONTROLLER")] Controller = 0,
  [pbr::OriginalName("MONITOR")] Monitor = 1,
  [pbr::OriginalName("UI_LOADER")] UiLoader = 2,
  [pbr::OriginalName("UI_APP")] UiApp = 3,
  [pbr::OriginalName("RBLE")] Rble = 4,
  [pbr::OriginalName("MBLE")] Mble = 5,
  [pbr::OriginalName("GSM")] Gsm = 6,
  [pbr::OriginalName("DOCK")] Dock = 7,
}
#endregion
