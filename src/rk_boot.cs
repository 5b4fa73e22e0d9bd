/*
 * Defines the firmware-update message catalogue and two of its message types in the protobuf wire
 * format, with compiler warnings 1591, 0612 and 3021 switched off for the whole file.
 * RkBootReflection decodes an embedded serialized file descriptor once. It links that descriptor
 * to the NanopbReflection descriptor it depends on, and binds each enum and message to its C#
 * type, parser and property names. FwInfo and FwTransferStatus each find their own descriptor by
 * position in that catalogue. They write themselves through CalculateSize and WriteTo, and read
 * themselves back through Parser or MergeFrom. Fields that hold their default value are never
 * written, so a new instance serializes to zero bytes.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
/// <summary>Holder for reflection information generated from rk_boot.proto</summary>
public static class RkBootReflection {

  #region Descriptor
  /// <summary>File descriptor for rk_boot.proto</summary>
  public static pbr::FileDescriptor Descriptor {
    // Reading this property runs the static constructor first if it has not run yet, so the
    // returned descriptor is always fully built.
    get { return descriptor; }
  }
  /// <summary>
  /// Assigned exactly once, in the static constructor; every message class's Descriptor property
  /// indexes into this object.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// Runs once per application domain, before the first use of any RkBootReflection member. If it
  /// throws, the CLR wraps the error in a TypeInitializationException, and every later access to
  /// the class fails with that same exception.
  /// </summary>
  static RkBootReflection() {
    // The concatenated Base64 text is the serialized descriptor and must stay byte-for-byte
    // intact; any character outside the Base64 alphabet makes Convert.FromBase64String throw
    // FormatException right here.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "Cg1ya19ib290LnByb3RvGgxuYW5vcGIucHJvdG8iaQoGRndJbmZvEhcKBnRh",
          "cmdldBgBIAEoDjIHLkZ3VHlwZRIMCgRzaXplGAIgASgNEgsKA2NyYxgDIAEo",
          "DRINCgVtYWpvchgEIAEoDRINCgVtaW5vchgFIAEoDRINCgVwYXRjaBgGIAEo",
          "DSJhChBGd1RyYW5zZmVyU3RhdHVzEhIKCmJsb2NrX3NpemUYASABKA0SEgoK",
          "c3RhcnRfYWRkchgCIAEoDRIOCgZvZmZzZXQYAyABKA0SFQoNY3JjX2F0X29m",
          "ZnNldBgEIAEoDSKbAQoIRndTdGF0dXMSHQoMY3Vycl9md19pbmZvGAEgASgL",
          "MgcuRndJbmZvEh0KDHBlbmRfZndfaW5mbxgCIAEoCzIHLkZ3SW5mbxInCgxm",
          "YnVmZl9zdGF0dXMYAyABKAsyES5Gd1RyYW5zZmVyU3RhdHVzEigKDXRhcmdl",
          "dF9zdGF0dXMYBCABKAsyES5Gd1RyYW5zZmVyU3RhdHVzIloKB0RmdUluZm8S",
          "HAoJZGZ1X3N0YXRlGAEgASgOMgkuRGZ1U3RhdGUSFwoPZmxhc2hfYnVmZl9z",
          "aXplGAIgASgNEhgKB2Z3X3R5cGUYAyABKA4yBy5Gd1R5cGUitgIKCURmdVN0",
          "YXR1cxIkChFjb250cm9sbGVyX3N0YXR1cxgBIAEoCzIJLkZ3U3RhdHVzEiEK",
          "Dm1vbml0b3Jfc3RhdHVzGAIgASgLMgkuRndTdGF0dXMSIwoQdWlfbG9hZGVy",
          "X3N0YXR1cxgDIAEoCzIJLkZ3U3RhdHVzEiAKDXVpX2FwcF9zdGF0dXMYBCAB",
          "KAsyCS5Gd1N0YXR1cxIeCgtyYmxlX3N0YXR1cxgFIAEoCzIJLkZ3U3RhdHVz",
          "Eh4KC21ibGVfc3RhdHVzGAYgASgLMgkuRndTdGF0dXMSHQoKZ3NtX3N0YXR1",
          "cxgHIAEoCzIJLkZ3U3RhdHVzEh4KC2RvY2tfc3RhdHVzGAggASgLMgkuRndT",
          "dGF0dXMSGgoIZGZ1X2luZm8YCSABKAsyCC5EZnVJbmZvIiYKCFJlc3BvbnNl",
          "EhoKA3ZhbBgBIAEoDjINLlJlc3BvbnNlVHlwZSIcCgREYXRhEhQKBGRhdGEY",
          "ASABKAxCBpI/AwiAAiIXCghTdGFydERmdRILCgNub3AYASABKAgiPwoJR2V0",
          "RndJbmZvEhkKCHdoaWNoX2Z3GAEgASgOMgcuRndUeXBlEhcKBHR5cGUYAiAB",
          "KA4yCS5JbmZvVHlwZSI7CglTZXRGd0luZm8SFwoEdHlwZRgCIAEoDjIJLklu",
          "Zm9UeXBlEhUKBGluZm8YAyABKAsyBy5Gd0luZm8iTQoTR2V0RndUcmFuc2Zl",
          "clN0YXR1cxIZCgh3aGljaF9mdxgBIAEoDjIHLkZ3VHlwZRIbCgR0eXBlGAIg",
          "ASgOMg0uVHJhbnNmZXJUeXBlInAKE1NldEZ3VHJhbnNmZXJTdGF0dXMSGQoI",
          "d2hpY2hfZncYASABKA4yBy5Gd1R5cGUSGwoEdHlwZRgCIAEoDjINLlRyYW5z",
          "ZmVyVHlwZRIhCgZzdGF0dXMYAyABKAsyES5Gd1RyYW5zZmVyU3RhdHVzIhkK",
          "CkdldERmdUluZm8SCwoDbm9wGAEgASgIIikKDFNldERmdVRhcmdldBIZCgh3",
          "aGljaF9mdxgBIAEoDjIHLkZ3VHlwZSIpCgxMb2FkVG9UYXJnZXQSGQoId2hp",
          "Y2hfZncYASABKA4yBy5Gd1R5cGUiFAoEUGluZxIMCgRlY2hvGAEgASgNIhYK",
          "BUFib3J0Eg0KBWFib3J0GAEgASgIIqEECgpEZnVNZXNzYWdlEhUKBGRhdGEY",
          "ASABKAsyBS5EYXRhSAASHgoJc3RhcnRfZGZ1GAIgASgLMgkuU3RhcnREZnVI",
          "ABIjCgxnZXRfZGZ1X2luZm8YAyABKAsyCy5HZXREZnVJbmZvSAASJwoOc2V0",
          "X2RmdV90YXJnZXQYBCABKAsyDS5TZXREZnVUYXJnZXRIABIaCgdmd19pbmZv",
          "GAUgASgLMgcuRndJbmZvSAASLgoOZ2V0X2Z3X3hzdGF0dXMYBiABKAsyFC5H",
          "ZXRGd1RyYW5zZmVyU3RhdHVzSAASLgoOc2V0X2Z3X3hzdGF0dXMYByABKAsy",
          "FC5TZXRGd1RyYW5zZmVyU3RhdHVzSAASJwoKZndfeHN0YXR1cxgIIAEoCzIR",
          "LkZ3VHJhbnNmZXJTdGF0dXNIABIhCgtnZXRfZndfaW5mbxgJIAEoCzIKLkdl",
          "dEZ3SW5mb0gAEiEKC3NldF9md19pbmZvGAogASgLMgouU2V0RndJbmZvSAAS",
          "FQoEcGluZxgLIAEoCzIFLlBpbmdIABIcCghkZnVfaW5mbxgMIAEoCzIILkRm",
          "dUluZm9IABInCg5sb2FkX3RvX3RhcmdldBgNIAEoCzINLkxvYWRUb1Rhcmdl",
          "dEgAEhcKBWFib3J0GA4gASgLMgYuQWJvcnRIABIdCghyZXNwb25zZRgPIAEo",
          "CzIJLlJlc3BvbnNlSABCDQoLTWVzc2FnZVR5cGUqZwoGRndUeXBlEg4KCkNP",
          "TlRST0xMRVIQABILCgdNT05JVE9SEAESDQoJVUlfTE9BREVSEAISCgoGVUlf",
          "QVBQEAMSCAoEUkJMRRAEEggKBE1CTEUQBRIHCgNHU00QBhIICgRET0NLEAcq",
          "iAEKCERmdVN0YXRlEgwKCERGVV9JTklUEAASEwoPREZVX1dBSVRJTkdfQ01E",
          "EAESEwoPREZVX1JDVklOR19EQVRBEAISEgoOREZVX1ZBTElEQVRJTkcQAxIP",
          "CgtERlVfTE9BRElORxAEEg0KCURGVV9FUlJPUhAFEhAKDERGVV9DT01QTEVU",
          "RRAGKiUKDFRyYW5zZmVyVHlwZRIJCgVGQlVGRhAAEgoKBlRBUkdFVBABKiQK",
          "CEluZm9UeXBlEgsKB1BFTkRJTkcQABILCgdDVVJSRU5UEAEqLQoMUmVzcG9u",
          "c2VUeXBlEgcKA0FDSxAAEgkKBU5PQUNLEAESCQoFRVJST1IQAmIGcHJvdG8z"));
    // The dependency array supplies NanopbReflection.Descriptor, which this file's descriptor
    // builds on. The enum list and the message list are matched to the descriptor's own enums and
    // messages by position, which is why FwInfo is first and FwTransferStatus second, agreeing
    // with MessageTypes[0] and [1] below. Each string array names the C# properties for that
    // message's fields, and DfuMessage also names its oneof group, MessageType.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::NanopbReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(new[] {typeof(global::FwType), typeof(global::DfuState), typeof(global::TransferType), typeof(global::InfoType), typeof(global::ResponseType), }, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::FwInfo), global::FwInfo.Parser, new[]{ "Target", "Size", "Crc", "Major", "Minor", "Patch" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FwTransferStatus), global::FwTransferStatus.Parser, new[]{ "BlockSize", "StartAddr", "Offset", "CrcAtOffset" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FwStatus), global::FwStatus.Parser, new[]{ "CurrFwInfo", "PendFwInfo", "FbuffStatus", "TargetStatus" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::DfuInfo), global::DfuInfo.Parser, new[]{ "DfuState", "FlashBuffSize", "FwType" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::DfuStatus), global::DfuStatus.Parser, new[]{ "ControllerStatus", "MonitorStatus", "UiLoaderStatus", "UiAppStatus", "RbleStatus", "MbleStatus", "GsmStatus", "DockStatus", "DfuInfo" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Response), global::Response.Parser, new[]{ "Val" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Data), global::Data.Parser, new[]{ "Data_" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::StartDfu), global::StartDfu.Parser, new[]{ "Nop" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::GetFwInfo), global::GetFwInfo.Parser, new[]{ "WhichFw", "Type" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SetFwInfo), global::SetFwInfo.Parser, new[]{ "Type", "Info" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::GetFwTransferStatus), global::GetFwTransferStatus.Parser, new[]{ "WhichFw", "Type" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SetFwTransferStatus), global::SetFwTransferStatus.Parser, new[]{ "WhichFw", "Type", "Status" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::GetDfuInfo), global::GetDfuInfo.Parser, new[]{ "Nop" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::SetDfuTarget), global::SetDfuTarget.Parser, new[]{ "WhichFw" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::LoadToTarget), global::LoadToTarget.Parser, new[]{ "WhichFw" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Ping), global::Ping.Parser, new[]{ "Echo" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::Abort), global::Abort.Parser, new[]{ "Abort_" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::DfuMessage), global::DfuMessage.Parser, new[]{ "Data", "StartDfu", "GetDfuInfo", "SetDfuTarget", "FwInfo", "GetFwXstatus", "SetFwXstatus", "FwXstatus", "GetFwInfo", "SetFwInfo", "Ping", "DfuInfo", "LoadToTarget", "Abort", "Response" }, new[]{ "MessageType" }, null, null)
        }));
  }
  #endregion

}



#endregion Designer generated code
/// <summary>
/// Describes one firmware image: the part it targets, its size, a crc and a major/minor/patch
/// version. All six fields are value types, so copies never share state.
/// </summary>
public sealed class FwInfo : pb::IMessage<FwInfo> {
  /// <summary>
  /// A single shared parser; its factory makes an empty FwInfo, which parsing then fills through
  /// MergeFrom(CodedInputStream).
  /// </summary>
  private static readonly pb::MessageParser<FwInfo> _parser = new pb::MessageParser<FwInfo>(() => new FwInfo());
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<FwInfo> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0 must equal FwInfo's position among the catalogue's message types; a wrong index
    // would quietly return another message's field layout to reflection and JSON formatting.
    get { return global::RkBootReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }
  /// <summary>Field number for the "target" field.</summary>
  public const int TargetFieldNumber = 1;
  /// <summary>
  /// Starts at Controller, the value that WriteTo, CalculateSize, GetHashCode and MergeFrom all
  /// treat as unset.
  /// </summary>
  private FwType target_ = FwType.Controller;

  /// <summary>Field number for the "size" field.</summary>
  public const int SizeFieldNumber = 2;
  /// <summary>
  /// Unsigned fields are encoded as varints, so small values take fewer bytes on the wire, and a
  /// value of 0 is never written at all.
  /// </summary>
  private uint size_;

  /// <summary>Field number for the "crc" field.</summary>
  public const int CrcFieldNumber = 3;
  private uint crc_;

  /// <summary>Field number for the "major" field.</summary>
  public const int MajorFieldNumber = 4;
  private uint major_;

  /// <summary>Field number for the "minor" field.</summary>
  public const int MinorFieldNumber = 5;
  private uint minor_;

  /// <summary>Field number for the "patch" field.</summary>
  public const int PatchFieldNumber = 6;
  private uint patch_;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public FwInfo() {
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public FwInfo(FwInfo other) : this() {
    // Copies every field one by one; because none of them is a reference type, the new instance is
    // fully independent of the source.
    target_ = other.target_;
    size_ = other.size_;
    crc_ = other.crc_;
    major_ = other.major_;
    minor_ = other.minor_;
    patch_ = other.patch_;
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public FwInfo Clone() {
    // Changing the clone never affects this instance, because the copy constructor duplicates
    // every value.
    return new FwInfo(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public FwType Target {
    get { return target_; }
    set {
      // Accepts any integer cast to FwType, including numbers that match no named member; nothing
      // is validated here.
      target_ = value;
    }
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public uint Size {
    get { return size_; }
    set {
      size_ = value;
    }
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public uint Crc {
    get { return crc_; }
    set {
      crc_ = value;
    }
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public uint Major {
    get { return major_; }
    set {
      major_ = value;
    }
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public uint Minor {
    get { return minor_; }
    set {
      minor_ = value;
    }
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public uint Patch {
    get { return patch_; }
    set {
      patch_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // Any argument that is not an FwInfo becomes null through the as cast, and so compares
    // unequal.
    return Equals(other as FwInfo);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(FwInfo other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    // The same reference is equal without comparing any fields.
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // All six fields take part, so two instances are equal exactly when every value matches,
    // defaults included.
    if (Target != other.Target) return false;
    if (Size != other.Size) return false;
    if (Crc != other.Crc) return false;
    if (Major != other.Major) return false;
    if (Minor != other.Minor) return false;
    if (Patch != other.Patch) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Starts at 1 and XORs in only the fields that differ from their default. Default fields add
    // nothing, which keeps the hash in step with Equals. Example: an instance with only Size = 5
    // set gives 1 ^ 5 = 4.
    int hash = 1;
    if (Target != FwType.Controller) hash ^= Target.GetHashCode();
    if (Size != 0) hash ^= Size.GetHashCode();
    if (Crc != 0) hash ^= Crc.GetHashCode();
    if (Major != 0) hash ^= Major.GetHashCode();
    if (Minor != 0) hash ^= Minor.GetHashCode();
    if (Patch != 0) hash ^= Patch.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Renders the fields as JSON through the library's diagnostic formatter, for logs and
    // debugging rather than data exchange.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Target != FwType.Controller) {
      // Each tag byte is the field number shifted left by 3, OR'd with wire type 0 (varint): field
      // 1 gives 8, field 2 gives 16, and so on up to field 6 giving 48. Fields go out in ascending
      // field-number order.
      output.WriteRawTag(8);
      output.WriteEnum((int) Target);
    }
    if (Size != 0) {
      output.WriteRawTag(16);
      output.WriteUInt32(Size);
    }
    if (Crc != 0) {
      output.WriteRawTag(24);
      output.WriteUInt32(Crc);
    }
    if (Major != 0) {
      output.WriteRawTag(32);
      output.WriteUInt32(Major);
    }
    if (Minor != 0) {
      output.WriteRawTag(40);
      output.WriteUInt32(Minor);
    }
    if (Patch != 0) {
      output.WriteRawTag(48);
      output.WriteUInt32(Patch);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // Must mirror WriteTo exactly, counting one tag byte plus the varint length for each field
    // that gets written. Example: Size = 300 needs two varint bytes, adding 1 + 2 = 3, while any
    // value below 128 adds 2.
    int size = 0;
    if (Target != FwType.Controller) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Target);
    }
    if (Size != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Size);
    }
    if (Crc != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Crc);
    }
    if (Major != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Major);
    }
    if (Minor != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Minor);
    }
    if (Patch != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Patch);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(FwInfo other) {
    // A null source is ignored instead of throwing, so the merge becomes a no-op.
    if (other == null) {
      return;
    }
    // Only non-default values overwrite, so a merge can never reset a field. If this instance has
    // Size = 10 and the other has Size = 0, Size stays 10.
    if (other.Target != FwType.Controller) {
      Target = other.Target;
    }
    if (other.Size != 0) {
      Size = other.Size;
    }
    if (other.Crc != 0) {
      Crc = other.Crc;
    }
    if (other.Major != 0) {
      Major = other.Major;
    }
    if (other.Minor != 0) {
      Minor = other.Minor;
    }
    if (other.Patch != 0) {
      Patch = other.Patch;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop. When a tag repeats, the
    // later value overwrites the earlier one, so the last occurrence wins.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Unknown field numbers and mismatched wire types are skipped. For example, field 2
          // arriving with wire type 2 has tag 18, matches no case, and is passed over, so parsing
          // still succeeds.
          input.SkipLastField();
          break;
        case 8: {
          // Stores the raw integer even when it names no FwType member, so such a value survives a
          // parse followed by re-serialization.
          target_ = (FwType) input.ReadEnum();
          break;
        }
        case 16: {
          Size = input.ReadUInt32();
          break;
        }
        case 24: {
          Crc = input.ReadUInt32();
          break;
        }
        case 32: {
          Major = input.ReadUInt32();
          break;
        }
        case 40: {
          Minor = input.ReadUInt32();
          break;
        }
        case 48: {
          Patch = input.ReadUInt32();
          break;
        }
      }
    }
  }

}

/// <summary>
/// Carries the state of a block-wise transfer: block size, start address, current offset and the
/// crc recorded at that offset. Its value semantics and its default-skipping serialization work the
/// same way as FwInfo's, over four unsigned fields.
/// </summary>
public sealed class FwTransferStatus : pb::IMessage<FwTransferStatus> {
  private static readonly pb::MessageParser<FwTransferStatus> _parser = new pb::MessageParser<FwTransferStatus>(() => new FwTransferStatus());
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<FwTransferStatus> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 1 matches this type's place as the second entry in the static constructor's message
    // list.
    get { return global::RkBootReflection.Descriptor.MessageTypes[1]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }
  /// <summary>Field number for the "block_size" field.</summary>
  public const int BlockSizeFieldNumber = 1;
  /// <summary>
  /// All four fields are 0 on a new instance, and WriteTo treats 0 as absent. An offset of 0
  /// therefore looks the same on the wire as an offset that was never set.
  /// </summary>
  private uint blockSize_;

  /// <summary>Field number for the "start_addr" field.</summary>
  public const int StartAddrFieldNumber = 2;
  private uint startAddr_;

  /// <summary>Field number for the "offset" field.</summary>
  public const int OffsetFieldNumber = 3;
  private uint offset_;

  /// <summary>Field number for the "crc_at_offset" field.</summary>
  public const int CrcAtOffsetFieldNumber = 4;
  private uint crcAtOffset_;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public FwTransferStatus() {
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public FwTransferStatus(FwTransferStatus other) : this() {
    // Field-by-field value copy; the result shares nothing with the source.
    blockSize_ = other.blockSize_;
    startAddr_ = other.startAddr_;
    offset_ = other.offset_;
    crcAtOffset_ = other.crcAtOffset_;
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public FwTransferStatus Clone() {
    // Returns an independent copy that can be changed without touching this status.
    return new FwTransferStatus(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public uint BlockSize {
    get { return blockSize_; }
    set {
      blockSize_ = value;
    }
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public uint StartAddr {
    get { return startAddr_; }
    set {
      startAddr_ = value;
    }
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public uint Offset {
    get { return offset_; }
    set {
      offset_ = value;
    }
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public uint CrcAtOffset {
    get { return crcAtOffset_; }
    set {
      crcAtOffset_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // Objects of any other type become null through the as cast and compare unequal.
    return Equals(other as FwTransferStatus);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(FwTransferStatus other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Equal exactly when all four values match.
    if (BlockSize != other.BlockSize) return false;
    if (StartAddr != other.StartAddr) return false;
    if (Offset != other.Offset) return false;
    if (CrcAtOffset != other.CrcAtOffset) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // Same scheme as FwInfo: start at 1 and XOR in each non-zero field. Example: only BlockSize =
    // 4 set gives 1 ^ 4 = 5.
    if (BlockSize != 0) hash ^= BlockSize.GetHashCode();
    if (StartAddr != 0) hash ^= StartAddr.GetHashCode();
    if (Offset != 0) hash ^= Offset.GetHashCode();
    if (CrcAtOffset != 0) hash ^= CrcAtOffset.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (BlockSize != 0) {
      // Tags 8, 16, 24 and 32 are fields 1 to 4 with the varint wire type, written in that order
      // and only when non-zero.
      output.WriteRawTag(8);
      output.WriteUInt32(BlockSize);
    }
    if (StartAddr != 0) {
      output.WriteRawTag(16);
      output.WriteUInt32(StartAddr);
    }
    if (Offset != 0) {
      output.WriteRawTag(24);
      output.WriteUInt32(Offset);
    }
    if (CrcAtOffset != 0) {
      output.WriteRawTag(32);
      output.WriteUInt32(CrcAtOffset);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // Must agree with WriteTo byte for byte. Example: BlockSize = 512 needs a two-byte varint,
    // adding 3, and Offset = 100000 needs three bytes, adding 4, for 7 in total.
    int size = 0;
    if (BlockSize != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(BlockSize);
    }
    if (StartAddr != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(StartAddr);
    }
    if (Offset != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Offset);
    }
    if (CrcAtOffset != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(CrcAtOffset);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(FwTransferStatus other) {
    // A null source leaves this instance unchanged.
    if (other == null) {
      return;
    }
    // Zero values in the source are treated as unset and never overwrite, so merging a status with
    // Offset = 0 keeps the current offset.
    if (other.BlockSize != 0) {
      BlockSize = other.BlockSize;
    }
    if (other.StartAddr != 0) {
      StartAddr = other.StartAddr;
    }
    if (other.Offset != 0) {
      Offset = other.Offset;
    }
    if (other.CrcAtOffset != 0) {
      CrcAtOffset = other.CrcAtOffset;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // Reads tags until ReadTag returns 0 at the end of the input; a field that appears more than
    // once keeps its last value.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // Unknown or mismatched tags are skipped, so extra fields sent by the peer do not stop
          // parsing.
          input.SkipLastField();
          break;
        case 8: {
          // Assigning through the property has the same effect as assigning the field directly,
          // because the setters do nothing else.
          BlockSize = input.ReadUInt32();
          break;
        }
        case 16: {
          StartAddr = input.ReadUInt32();
          break;
        }
        case 24: {
          Offset = input.ReadUInt32();
          break;
        }
        case 32: {
          CrcAtOffset = input.ReadUInt32();
          break;
        }
      }
    }
  }

}
