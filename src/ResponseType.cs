using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021, 8981
#region Messages

/// <summary>
/// 
///ACK on the received cmd, NOACK on invalid response from target 
/// </summary>
public enum ResponseType {
  [pbr::OriginalName("ACK")] Ack = 0,
  [pbr::OriginalName("NOACK")] Noack = 1,
  [pbr::OriginalName("ERROR")] Error = 2,
}
#endregion
