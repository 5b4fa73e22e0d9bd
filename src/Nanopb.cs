/*
 * Holds a set of option values and converts them to and from the protocol buffer wire format. The
 * options cover size and count limits, field and integer types, packing and naming flags, and a
 * message id. A static holder builds the file descriptor once from an embedded byte block, and the
 * message class takes its descriptor from the first message type in it. Every option is a plain
 * value field whose default is zero, false or the enum's default member. Equals, GetHashCode,
 * WriteTo, CalculateSize and both MergeFrom overloads treat that default as "not set", so WriteTo
 * and CalculateSize must stay in step whenever a field changes.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
/// <summary>Holder for reflection information generated from nanopb.proto</summary>
public static class NanopbReflection {
  #region Descriptor
  /// <summary>File descriptor for nanopb.proto</summary>
  public static pbr::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  /// <summary>
  /// Assigned only by the static constructor, and read by NanoPBOptions.Descriptor through
  /// MessageTypes[0].
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// Runs once, before the first access to Descriptor, so readers never see the field unassigned;
  /// an exception here leaves the type unusable for the rest of the process.
  /// </summary>
  static NanopbReflection() {
    // The concatenated text decodes to the serialized descriptor bytes; a malformed string makes
    // FromBase64String throw inside the type initializer.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "CgxuYW5vcGIucHJvdG8aIGdvb2dsZS9wcm90b2J1Zi9kZXNjcmlwdG9yLnBy",
          "b3RvIosDCg1OYW5vUEJPcHRpb25zEhAKCG1heF9zaXplGAEgASgFEhIKCm1h",
          "eF9sZW5ndGgYDiABKAUSEQoJbWF4X2NvdW50GAIgASgFEhoKCGludF9zaXpl",
          "GAcgASgOMgguSW50U2l6ZRIYCgR0eXBlGAMgASgOMgouRmllbGRUeXBlEhIK",
          "CmxvbmdfbmFtZXMYBCABKAgSFQoNcGFja2VkX3N0cnVjdBgFIAEoCBITCgtw",
          "YWNrZWRfZW51bRgKIAEoCBIUCgxza2lwX21lc3NhZ2UYBiABKAgSEQoJbm9f",
          "dW5pb25zGAggASgIEg0KBW1zZ2lkGAkgASgNEhcKD2Fub255bW91c19vbmVv",
          "ZhgLIAEoCBIOCgZwcm90bzMYDCABKAgSFgoOZW51bV90b19zdHJpbmcYDSAB",
          "KAgSFAoMZml4ZWRfbGVuZ3RoGA8gASgIEhMKC2ZpeGVkX2NvdW50GBAgASgI",
          "EicKDG1hbmdsZV9uYW1lcxgRIAEoDjIRLlR5cGVuYW1lTWFuZ2xpbmcqaQoJ",
          "RmllbGRUeXBlEg4KCkZUX0RFRkFVTFQQABIPCgtGVF9DQUxMQkFDSxABEg4K",
          "CkZUX1BPSU5URVIQBBINCglGVF9TVEFUSUMQAhINCglGVF9JR05PUkUQAxIN",
          "CglGVF9JTkxJTkUQBSpECgdJbnRTaXplEg4KCklTX0RFRkFVTFQQABIICgRJ",
          "U184EAgSCQoFSVNfMTYQEBIJCgVJU18zMhAgEgkKBUlTXzY0EEAqQgoQVHlw",
          "ZW5hbWVNYW5nbGluZxIKCgZNX05PTkUQABITCg9NX1NUUklQX1BBQ0tBR0UQ",
          "ARINCglNX0ZMQVRURU4QAjpFCg5uYW5vcGJfZmlsZW9wdBIcLmdvb2dsZS5w",
          "cm90b2J1Zi5GaWxlT3B0aW9ucxjyByABKAsyDi5OYW5vUEJPcHRpb25zOkcK",
          "DW5hbm9wYl9tc2dvcHQSHy5nb29nbGUucHJvdG9idWYuTWVzc2FnZU9wdGlv",
          "bnMY8gcgASgLMg4uTmFub1BCT3B0aW9uczpFCg5uYW5vcGJfZW51bW9wdBIc",
          "Lmdvb2dsZS5wcm90b2J1Zi5FbnVtT3B0aW9ucxjyByABKAsyDi5OYW5vUEJP",
          "cHRpb25zOj4KBm5hbm9wYhIdLmdvb2dsZS5wcm90b2J1Zi5GaWVsZE9wdGlv",
          "bnMY8gcgASgLMg4uTmFub1BCT3B0aW9uc0IaChhmaS5rYXBzaS5rb3RpLmpw",
          "YS5uYW5vcGJiBnByb3RvMw=="));
    // Registers the dependency on the standard descriptor file and maps three enum types and the
    // one message type. It also binds the listed property names, in order, to the message's fields
    // for reflection, so the names must match the properties below.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { pbr::FileDescriptor.DescriptorProtoFileDescriptor, },
        new pbr::GeneratedClrTypeInfo(new[] {typeof(global::FieldType), typeof(global::IntSize), typeof(global::TypenameMangling), }, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::NanoPBOptions), global::NanoPBOptions.Parser, new[]{ "MaxSize", "MaxLength", "MaxCount", "IntSize", "Type", "LongNames", "PackedStruct", "PackedEnum", "SkipMessage", "NoUnions", "Msgid", "AnonymousOneof", "Proto3", "EnumToString", "FixedLength", "FixedCount", "MangleNames" }, null, null, null)
          }));
  }
  #endregion

}
/// <summary>
///* Custom options for nanopb *
/// </summary>
public sealed class NanoPBOptions : pb::IMessage<NanoPBOptions>
{
  /// <summary>
  /// One shared parser for all callers; its factory creates an empty instance, which is then filled
  /// by MergeFrom(CodedInputStream).
  /// </summary>
  private static readonly pb::MessageParser<NanoPBOptions> _parser = new pb::MessageParser<NanoPBOptions>(() => new NanoPBOptions());

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<NanoPBOptions> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0 assumes NanoPBOptions is the first message type declared in the descriptor.
    get { return global::NanopbReflection.Descriptor.MessageTypes[0]; }
  }

  /// <summary>
  /// Explicit interface member, so code holding an IMessage gets the same static descriptor.
  /// </summary>
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public NanoPBOptions() {
  }

  /// <summary>
  /// Every field is an int, uint, bool or enum, so copying each one gives a fully independent
  /// instance; any field added later must also be copied here or Clone drops it.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public NanoPBOptions(NanoPBOptions other) : this() {
    maxSize_ = other.maxSize_;
    maxLength_ = other.maxLength_;
    maxCount_ = other.maxCount_;
    intSize_ = other.intSize_;
    type_ = other.type_;
    longNames_ = other.longNames_;
    packedStruct_ = other.packedStruct_;
    packedEnum_ = other.packedEnum_;
    skipMessage_ = other.skipMessage_;
    noUnions_ = other.noUnions_;
    msgid_ = other.msgid_;
    anonymousOneof_ = other.anonymousOneof_;
    proto3_ = other.proto3_;
    enumToString_ = other.enumToString_;
    fixedLength_ = other.fixedLength_;
    fixedCount_ = other.fixedCount_;
    mangleNames_ = other.mangleNames_;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public NanoPBOptions Clone() {
    return new NanoPBOptions(this);
  }

  /// <summary>Field number for the "max_size" field.</summary>
  public const int MaxSizeFieldNumber = 1;
  /// <summary>
  /// Field 1 as a signed varint; zero means "not set" and is never written. A negative value is
  /// still written, and it costs ten bytes.
  /// </summary>
  private int maxSize_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int MaxSize {
    get { return maxSize_; }
    set {
      maxSize_ = value;
    }
  }

  /// <summary>Field number for the "max_length" field.</summary>
  public const int MaxLengthFieldNumber = 14;
  /// <summary>
  /// Field 14, although it is declared second; its tag value is 14 &lt;&lt; 3 = 112.
  /// </summary>
  private int maxLength_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int MaxLength {
    get { return maxLength_; }
    set {
      maxLength_ = value;
    }
  }

  /// <summary>Field number for the "max_count" field.</summary>
  public const int MaxCountFieldNumber = 2;
  private int maxCount_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int MaxCount {
    get { return maxCount_; }
    set {
      maxCount_ = value;
    }
  }

  /// <summary>Field number for the "int_size" field.</summary>
  public const int IntSizeFieldNumber = 7;
  /// <summary>
  /// Starts at IS_DEFAULT, the member that WriteTo, CalculateSize and MergeFrom all treat as unset.
  /// </summary>
  private global::IntSize intSize_ = global::IntSize.IS_DEFAULT;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::IntSize IntSize {
    get { return intSize_; }
    set {
      intSize_ = value;
    }
  }

  /// <summary>Field number for the "type" field.</summary>
  public const int TypeFieldNumber = 3;
  /// <summary>
  /// Starts at FT_DEFAULT, which is skipped on write and is never copied by the instance merge.
  /// </summary>
  private global::FieldType type_ = global::FieldType.FT_DEFAULT;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::FieldType Type {
    get { return type_; }
    set {
      type_ = value;
    }
  }

  /// <summary>Field number for the "long_names" field.</summary>
  public const int LongNamesFieldNumber = 4;
  private bool longNames_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool LongNames {
    get { return longNames_; }
    set {
      longNames_ = value;
    }
  }

  /// <summary>Field number for the "packed_struct" field.</summary>
  public const int PackedStructFieldNumber = 5;
  private bool packedStruct_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool PackedStruct {
    get { return packedStruct_; }
    set {
      packedStruct_ = value;
    }
  }

  /// <summary>Field number for the "packed_enum" field.</summary>
  public const int PackedEnumFieldNumber = 10;
  private bool packedEnum_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool PackedEnum {
    get { return packedEnum_; }
    set {
      packedEnum_ = value;
    }
  }

  /// <summary>Field number for the "skip_message" field.</summary>
  public const int SkipMessageFieldNumber = 6;
  private bool skipMessage_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool SkipMessage {
    get { return skipMessage_; }
    set {
      skipMessage_ = value;
    }
  }

  /// <summary>Field number for the "no_unions" field.</summary>
  public const int NoUnionsFieldNumber = 8;
  private bool noUnions_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool NoUnions {
    get { return noUnions_; }
    set {
      noUnions_ = value;
    }
  }

  /// <summary>Field number for the "msgid" field.</summary>
  public const int MsgidFieldNumber = 9;
  /// <summary>
  /// Unsigned, so it is written with WriteUInt32 and sized with ComputeUInt32Size rather than the
  /// Int32 variants.
  /// </summary>
  private uint msgid_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public uint Msgid {
    get { return msgid_; }
    set {
      msgid_ = value;
    }
  }

  /// <summary>Field number for the "anonymous_oneof" field.</summary>
  public const int AnonymousOneofFieldNumber = 11;
  private bool anonymousOneof_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool AnonymousOneof {
    get { return anonymousOneof_; }
    set {
      anonymousOneof_ = value;
    }
  }

  /// <summary>Field number for the "proto3" field.</summary>
  public const int Proto3FieldNumber = 12;
  private bool proto3_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Proto3 {
    get { return proto3_; }
    set {
      proto3_ = value;
    }
  }

  /// <summary>Field number for the "enum_to_string" field.</summary>
  public const int EnumToStringFieldNumber = 13;
  private bool enumToString_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool EnumToString {
    get { return enumToString_; }
    set {
      enumToString_ = value;
    }
  }

  /// <summary>Field number for the "fixed_length" field.</summary>
  public const int FixedLengthFieldNumber = 15;
  private bool fixedLength_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool FixedLength {
    get { return fixedLength_; }
    set {
      fixedLength_ = value;
    }
  }

  /// <summary>Field number for the "fixed_count" field.</summary>
  public const int FixedCountFieldNumber = 16;
  private bool fixedCount_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool FixedCount {
    get { return fixedCount_; }
    set {
      fixedCount_ = value;
    }
  }

  /// <summary>Field number for the "mangle_names" field.</summary>
  public const int MangleNamesFieldNumber = 17;
  /// <summary>
  /// Field 17; its tag needs two bytes, unlike every field numbered 15 or lower.
  /// </summary>
  private global::TypenameMangling mangleNames_ = global::TypenameMangling.M_NONE;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::TypenameMangling MangleNames {
    get { return mangleNames_; }
    set {
      mangleNames_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as NanoPBOptions);
  }

  /// <summary>
  /// Null never equals this instance, and the same reference always does. Otherwise all 17 values
  /// are compared one by one, so a field left out here would make two different options objects
  /// compare as equal.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(NanoPBOptions other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (MaxSize != other.MaxSize) return false;
    if (MaxLength != other.MaxLength) return false;
    if (MaxCount != other.MaxCount) return false;
    if (IntSize != other.IntSize) return false;
    if (Type != other.Type) return false;
    if (LongNames != other.LongNames) return false;
    if (PackedStruct != other.PackedStruct) return false;
    if (PackedEnum != other.PackedEnum) return false;
    if (SkipMessage != other.SkipMessage) return false;
    if (NoUnions != other.NoUnions) return false;
    if (Msgid != other.Msgid) return false;
    if (AnonymousOneof != other.AnonymousOneof) return false;
    if (Proto3 != other.Proto3) return false;
    if (EnumToString != other.EnumToString) return false;
    if (FixedLength != other.FixedLength) return false;
    if (FixedCount != other.FixedCount) return false;
    if (MangleNames != other.MangleNames) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Starts at 1 and XORs in only the values that are not at their default, so equal objects
    // always hash alike. Example: with only LongNames set to true, the hash is 1 ^
    // true.GetHashCode(), that is 1 ^ 1 = 0. Because of the XOR, two true flags cancel each other.
    int hash = 1;
    if (MaxSize != 0) hash ^= MaxSize.GetHashCode();
    if (MaxLength != 0) hash ^= MaxLength.GetHashCode();
    if (MaxCount != 0) hash ^= MaxCount.GetHashCode();
    if (IntSize != global::IntSize.IS_DEFAULT) hash ^= IntSize.GetHashCode();
    if (Type != global::FieldType.FT_DEFAULT) hash ^= Type.GetHashCode();
    if (LongNames != false) hash ^= LongNames.GetHashCode();
    if (PackedStruct != false) hash ^= PackedStruct.GetHashCode();
    if (PackedEnum != false) hash ^= PackedEnum.GetHashCode();
    if (SkipMessage != false) hash ^= SkipMessage.GetHashCode();
    if (NoUnions != false) hash ^= NoUnions.GetHashCode();
    if (Msgid != 0) hash ^= Msgid.GetHashCode();
    if (AnonymousOneof != false) hash ^= AnonymousOneof.GetHashCode();
    if (Proto3 != false) hash ^= Proto3.GetHashCode();
    if (EnumToString != false) hash ^= EnumToString.GetHashCode();
    if (FixedLength != false) hash ^= FixedLength.GetHashCode();
    if (FixedCount != false) hash ^= FixedCount.GetHashCode();
    if (MangleNames != global::TypenameMangling.M_NONE) hash ^= MangleNames.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Produces the JSON diagnostic form, which lists only the fields that are not at their
    // default.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Fields are written in ascending field-number order, not declaration order, and each field is
  /// written only when it differs from its default. An all-default object therefore writes zero
  /// bytes, which matches CalculateSize returning 0.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
      if (MaxSize != 0) {
        // A tag is (field number << 3) | wire type; for field 1 with varint wire type 0 that is 8.
        output.WriteRawTag(8);
        output.WriteInt32(MaxSize);
      }
      if (MaxCount != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(MaxCount);
      }
      if (Type != global::FieldType.FT_DEFAULT) {
        output.WriteRawTag(24);
        // The enum is written as its int value, so the numbers assigned to the enum members are
        // what reach the wire.
        output.WriteEnum((int) Type);
      }
      if (LongNames != false) {
        output.WriteRawTag(32);
        output.WriteBool(LongNames);
      }
      if (PackedStruct != false) {
        output.WriteRawTag(40);
        output.WriteBool(PackedStruct);
      }
      if (SkipMessage != false) {
        output.WriteRawTag(48);
        output.WriteBool(SkipMessage);
      }
      if (IntSize != global::IntSize.IS_DEFAULT) {
        output.WriteRawTag(56);
        output.WriteEnum((int) IntSize);
      }
      if (NoUnions != false) {
        output.WriteRawTag(64);
        output.WriteBool(NoUnions);
      }
      if (Msgid != 0) {
        output.WriteRawTag(72);
        output.WriteUInt32(Msgid);
      }
      if (PackedEnum != false) {
        output.WriteRawTag(80);
        output.WriteBool(PackedEnum);
      }
      if (AnonymousOneof != false) {
        output.WriteRawTag(88);
        output.WriteBool(AnonymousOneof);
      }
      if (Proto3 != false) {
        output.WriteRawTag(96);
        output.WriteBool(Proto3);
      }
      if (EnumToString != false) {
        output.WriteRawTag(104);
        output.WriteBool(EnumToString);
      }
      // Field 14 comes after field 13 to keep the ascending order: 14 << 3 = 112 still fits in one
      // byte.
      if (MaxLength != 0) {
        output.WriteRawTag(112);
        output.WriteInt32(MaxLength);
      }
      if (FixedLength != false) {
        output.WriteRawTag(120);
        output.WriteBool(FixedLength);
      }
      if (FixedCount != false) {
        // 16 << 3 = 128 does not fit in seven bits, so the varint tag takes two bytes: 0x80 with
        // the continuation bit set, then 0x01.
        output.WriteRawTag(128, 1);
        output.WriteBool(FixedCount);
      }
      if (MangleNames != global::TypenameMangling.M_NONE) {
        // 17 << 3 = 136 is encoded as 0x88 followed by 0x01.
        output.WriteRawTag(136, 1);
        output.WriteEnum((int) MangleNames);
      }
  }

  /// <summary>
  /// Must return exactly the number of bytes WriteTo emits for the same state. The order of the
  /// sums does not matter, but each test and tag length must match WriteTo.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (MaxSize != 0) {
      // One tag byte plus the varint length. For example, MaxSize 300 needs two varint bytes, so
      // this adds 3.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxSize);
    }
    if (MaxLength != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxLength);
    }
    if (MaxCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxCount);
    }
    if (IntSize != global::IntSize.IS_DEFAULT) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) IntSize);
    }
    if (Type != global::FieldType.FT_DEFAULT) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
    }
    if (LongNames != false) {
      // A true bool encodes as the single byte 1, after its one-byte tag.
      size += 1 + 1;
    }
    if (PackedStruct != false) {
      size += 1 + 1;
    }
    if (PackedEnum != false) {
      size += 1 + 1;
    }
    if (SkipMessage != false) {
      size += 1 + 1;
    }
    if (NoUnions != false) {
      size += 1 + 1;
    }
    if (Msgid != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Msgid);
    }
    if (AnonymousOneof != false) {
      size += 1 + 1;
    }
    if (Proto3 != false) {
      size += 1 + 1;
    }
    if (EnumToString != false) {
      size += 1 + 1;
    }
    if (FixedLength != false) {
      size += 1 + 1;
    }
    if (FixedCount != false) {
      // Two bytes of tag for field 16 plus one byte for the bool, which matches the two-byte tag
      // written by WriteTo.
      size += 2 + 1;
    }
    if (MangleNames != global::TypenameMangling.M_NONE) {
      // Field 17 also has a two-byte tag; the enum value is sized as a varint of its int value.
      size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) MangleNames);
    }
    return size;
  }

  /// <summary>
  /// Overwrites a field only when the source value is not at its default. A source holding zero or
  /// false therefore can never clear a value that is already set here.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(NanoPBOptions other) {
    // A null source leaves this instance unchanged instead of throwing.
    if (other == null) {
      return;
    }
    if (other.MaxSize != 0) {
      MaxSize = other.MaxSize;
    }
    if (other.MaxLength != 0) {
      MaxLength = other.MaxLength;
    }
    if (other.MaxCount != 0) {
      MaxCount = other.MaxCount;
    }
    if (other.IntSize != global::IntSize.IS_DEFAULT) {
      IntSize = other.IntSize;
    }
    if (other.Type != global::FieldType.FT_DEFAULT) {
      Type = other.Type;
    }
    if (other.LongNames != false) {
      LongNames = other.LongNames;
    }
    if (other.PackedStruct != false) {
      PackedStruct = other.PackedStruct;
    }
    if (other.PackedEnum != false) {
      PackedEnum = other.PackedEnum;
    }
    if (other.SkipMessage != false) {
      SkipMessage = other.SkipMessage;
    }
    if (other.NoUnions != false) {
      NoUnions = other.NoUnions;
    }
    if (other.Msgid != 0) {
      Msgid = other.Msgid;
    }
    if (other.AnonymousOneof != false) {
      AnonymousOneof = other.AnonymousOneof;
    }
    if (other.Proto3 != false) {
      Proto3 = other.Proto3;
    }
    if (other.EnumToString != false) {
      EnumToString = other.EnumToString;
    }
    if (other.FixedLength != false) {
      FixedLength = other.FixedLength;
    }
    if (other.FixedCount != false) {
      FixedCount = other.FixedCount;
    }
    if (other.MangleNames != global::TypenameMangling.M_NONE) {
      MangleNames = other.MangleNames;
    }
  }

  /// <summary>
  /// Reads tag and value pairs until the input ends, assigning each known field as it arrives. If a
  /// field number repeats, the last value wins. Values already set are kept unless the stream
  /// carries that field.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        // Any tag not matched below is skipped and not kept, so unknown fields are lost on a later
        // WriteTo. A known field number sent with a different wire type gives a different tag
        // value and also lands here.
        default:
          input.SkipLastField();
          break;
        case 8: {
          MaxSize = input.ReadInt32();
          break;
        }
        case 16: {
          MaxCount = input.ReadInt32();
          break;
        }
        case 24: {
          // The raw enum number is cast straight into the field, so a number with no named member
          // is kept as is and written back unchanged.
          type_ = (global::FieldType) input.ReadEnum();
          break;
        }
        case 32: {
          LongNames = input.ReadBool();
          break;
        }
        case 40: {
          PackedStruct = input.ReadBool();
          break;
        }
        case 48: {
          SkipMessage = input.ReadBool();
          break;
        }
        case 56: {
          intSize_ = (global::IntSize) input.ReadEnum();
          break;
        }
        case 64: {
          NoUnions = input.ReadBool();
          break;
        }
        case 72: {
          // Read as an unsigned varint, the same way WriteTo wrote it.
          Msgid = input.ReadUInt32();
          break;
        }
        case 80: {
          PackedEnum = input.ReadBool();
          break;
        }
        case 88: {
          AnonymousOneof = input.ReadBool();
          break;
        }
        case 96: {
          Proto3 = input.ReadBool();
          break;
        }
        case 104: {
          EnumToString = input.ReadBool();
          break;
        }
        case 112: {
          // Tag 112 is field 14, read here in field-number order even though the property is
          // declared second.
          MaxLength = input.ReadInt32();
          break;
        }
        case 120: {
          FixedLength = input.ReadBool();
          break;
        }
        // 128 is the value of the two-byte varint 0x80 0x01 after ReadTag decodes it, which means
        // field 16 with wire type 0.
        case 128: {
          FixedCount = input.ReadBool();
          break;
        }
        // 136 is the decoded two-byte tag for field 17. Like the other enums, the value is cast
        // straight into the field without being checked against the defined members.
        case 136: {
          mangleNames_ = (global::TypenameMangling) input.ReadEnum();
          break;
        }
      }
    }
  }

}

#endregion


#endregion Designer generated code
