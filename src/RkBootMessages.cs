/*
 * The twelve command and reply messages that a DfuMessage carries in its MessageType oneof, beside
 * FwInfo and FwTransferStatus (rk_boot.cs) and DfuInfo (RkBoot.cs). Each class takes its
 * descriptor from RkBootReflection by position, 5 (Response) to 16 (Abort), and its C# property
 * names must match the names RkBootReflection registers, or that class's static constructor
 * throws. Scalar fields that hold their default (0, false, the enum's zero member, empty bytes)
 * are treated as unset: WriteTo and CalculateSize skip them, GetHashCode leaves them out and
 * MergeFrom(T) never copies them, so a message with only defaults serializes to zero bytes.
 * Message fields use null to mean absent. MergeFrom(CodedInputStream) skips and discards tags it
 * does not know.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
/// <summary>
/// Reply to a command: ACK, NOACK or ERROR.
/// </summary>
public sealed class Response : pb::IMessage<Response> {
  /// <summary>
  /// Shared parser whose factory builds an empty Response, which parsing then fills through
  /// MergeFrom(CodedInputStream).
  /// </summary>
  private static readonly pb::MessageParser<Response> _parser = new pb::MessageParser<Response>(() => new Response());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<Response> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // Response is the message at index 5 of RkBootReflection's file descriptor; the index has to
    // match that descriptor's message order.
    get { return global::RkBootReflection.Descriptor.MessageTypes[5]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Response() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Response(Response other) : this() {
    val_ = other.val_;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Response Clone() {
    return new Response(this);
  }

  /// <summary>Field number for the "val" field.</summary>
  public const int ValFieldNumber = 1;
  /// <summary>
  /// Ack is the unset value, so a Response holding Ack writes no field and encodes to zero bytes;
  /// inside a DfuMessage it still costs the two bytes 7A 00.
  /// </summary>
  private global::ResponseType val_ = global::ResponseType.Ack;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::ResponseType Val {
    get { return val_; }
    set {
      val_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as Response);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(Response other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Val != other.Val) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (Val != global::ResponseType.Ack) hash ^= Val.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Val != global::ResponseType.Ack) {
      // 8 = (1 << 3) | 0: field 1 as a varint holding the enum's integer value.
      output.WriteRawTag(8);
      output.WriteEnum((int) Val);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (Val != global::ResponseType.Ack) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Val);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(Response other) {
    if (other == null) {
      return;
    }
    if (other.Val != global::ResponseType.Ack) {
      Val = other.Val;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 8: {
          // No range check: a number that names no ResponseType member is kept as that integer.
          val_ = (global::ResponseType) input.ReadEnum();
          break;
        }
      }
    }
  }
}

/// <summary>
/// One block of firmware image bytes.
/// </summary>
public sealed class Data : pb::IMessage<Data> {
  /// <summary>
  /// Shared parser that builds an empty Data for each parse.
  /// </summary>
  private static readonly pb::MessageParser<Data> _parser = new pb::MessageParser<Data>(() => new Data());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<Data> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // Data is the message at index 6 of the file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[6]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Data() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Data(Data other) : this() {
    // ByteString is immutable, so sharing the instance is as safe as copying it.
    data_ = other.data_;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Data Clone() {
    return new Data(this);
  }

  /// <summary>Field number for the "data" field.</summary>
  public const int Data_FieldNumber = 1;
  /// <summary>
  /// The property is named Data_ because a member cannot share its class's name. The proto sets
  /// nanopb's max_size = 256 for the device side; nothing here enforces it, so the sender keeps
  /// each block within 256 bytes. Empty bytes mean unset.
  /// </summary>
  private pb::ByteString data_ = pb::ByteString.Empty;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public pb::ByteString Data_ {
    get { return data_; }
    set {
      // Null is rejected with ArgumentNullException; assign ByteString.Empty to clear the field.
      data_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as Data);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(Data other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // ByteString's != operator compares the contents byte by byte, not the references.
    if (Data_ != other.Data_) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (Data_.Length != 0) hash ^= Data_.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Data_.Length != 0) {
      // 10 = (1 << 3) | 2: field 1, length-delimited; WriteBytes writes the length, then the bytes.
      output.WriteRawTag(10);
      output.WriteBytes(Data_);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    // A full 256-byte block costs 1 tag byte + 2 length bytes + 256 = 259.
    int size = 0;
    if (Data_.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeBytesSize(Data_);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(Data other) {
    if (other == null) {
      return;
    }
    // Bytes are replaced, not appended.
    if (other.Data_.Length != 0) {
      Data_ = other.Data_;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 10: {
          Data_ = input.ReadBytes();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Starts (Nop = true) or ends (Nop = false) a DFU session.
/// </summary>
public sealed class StartDfu : pb::IMessage<StartDfu> {
  private static readonly pb::MessageParser<StartDfu> _parser = new pb::MessageParser<StartDfu>(() => new StartDfu());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<StartDfu> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // StartDfu is the message at index 7 of the file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[7]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public StartDfu() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public StartDfu(StartDfu other) : this() {
    nop_ = other.nop_;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public StartDfu Clone() {
    return new StartDfu(this);
  }

  /// <summary>Field number for the "nop" field.</summary>
  public const int NopFieldNumber = 1;
  /// <summary>
  /// False is the unset value: Nop = false writes no field, so the message body is empty and the
  /// whole DfuMessage is 12 00, while Nop = true gives 12 02 08 01.
  /// </summary>
  private bool nop_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Nop {
    get { return nop_; }
    set {
      nop_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as StartDfu);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(StartDfu other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Nop != other.Nop) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (Nop != false) hash ^= Nop.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Nop != false) {
      // 8 = (1 << 3) | 0; a bool is a one-byte varint, 1 for true.
      output.WriteRawTag(8);
      output.WriteBool(Nop);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (Nop != false) {
      // One tag byte plus one value byte.
      size += 1 + 1;
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(StartDfu other) {
    if (other == null) {
      return;
    }
    // Merging in false cannot clear a true Nop; that takes a direct assignment.
    if (other.Nop != false) {
      Nop = other.Nop;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 8: {
          Nop = input.ReadBool();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Asks for the current or pending FwInfo of one firmware part.
/// </summary>
public sealed class GetFwInfo : pb::IMessage<GetFwInfo> {
  private static readonly pb::MessageParser<GetFwInfo> _parser = new pb::MessageParser<GetFwInfo>(() => new GetFwInfo());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<GetFwInfo> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // GetFwInfo is the message at index 8 of the file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[8]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public GetFwInfo() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public GetFwInfo(GetFwInfo other) : this() {
    whichFw_ = other.whichFw_;
    type_ = other.type_;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public GetFwInfo Clone() {
    return new GetFwInfo(this);
  }

  /// <summary>Field number for the "which_fw" field.</summary>
  public const int WhichFwFieldNumber = 1;
  /// <summary>
  /// Controller is the unset value, so asking about the controller writes no field 1.
  /// </summary>
  private global::FwType whichFw_ = global::FwType.Controller;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwType WhichFw {
    get { return whichFw_; }
    set {
      whichFw_ = value;
    }
  }

  /// <summary>Field number for the "type" field.</summary>
  public const int TypeFieldNumber = 2;
  /// <summary>
  /// Pending is the unset value; a request for the controller's pending info is therefore empty.
  /// </summary>
  private global::InfoType type_ = global::InfoType.Pending;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::InfoType Type {
    get { return type_; }
    set {
      type_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as GetFwInfo);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(GetFwInfo other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (WhichFw != other.WhichFw) return false;
    if (Type != other.Type) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (WhichFw != global::FwType.Controller) hash ^= WhichFw.GetHashCode();
    if (Type != global::InfoType.Pending) hash ^= Type.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (WhichFw != global::FwType.Controller) {
      // 8 and 16 are fields 1 and 2 as varints.
      output.WriteRawTag(8);
      output.WriteEnum((int) WhichFw);
    }
    if (Type != global::InfoType.Pending) {
      output.WriteRawTag(16);
      output.WriteEnum((int) Type);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (WhichFw != global::FwType.Controller) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) WhichFw);
    }
    if (Type != global::InfoType.Pending) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(GetFwInfo other) {
    if (other == null) {
      return;
    }
    if (other.WhichFw != global::FwType.Controller) {
      WhichFw = other.WhichFw;
    }
    if (other.Type != global::InfoType.Pending) {
      Type = other.Type;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 8: {
          whichFw_ = (global::FwType) input.ReadEnum();
          break;
        }
        case 16: {
          type_ = (global::InfoType) input.ReadEnum();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Sets the current or pending FwInfo of the part named in Info.Target.
/// </summary>
public sealed class SetFwInfo : pb::IMessage<SetFwInfo> {
  private static readonly pb::MessageParser<SetFwInfo> _parser = new pb::MessageParser<SetFwInfo>(() => new SetFwInfo());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<SetFwInfo> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // SetFwInfo is the message at index 9 of the file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[9]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public SetFwInfo() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public SetFwInfo(SetFwInfo other) : this() {
    type_ = other.type_;
    // The FwInfo is cloned, not shared; a null Info stays null.
    Info = other.info_ != null ? other.Info.Clone() : null;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public SetFwInfo Clone() {
    return new SetFwInfo(this);
  }

  /// <summary>Field number for the "type" field.</summary>
  public const int TypeFieldNumber = 2;
  /// <summary>
  /// The proto has no field 1 in this message; Type is field 2 and Info field 3, so the tags are
  /// 16 and 26.
  /// </summary>
  private global::InfoType type_ = global::InfoType.Pending;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::InfoType Type {
    get { return type_; }
    set {
      type_ = value;
    }
  }

  /// <summary>Field number for the "info" field.</summary>
  public const int InfoFieldNumber = 3;
  /// <summary>
  /// Null means absent: WriteTo skips it, and an empty FwInfo differs from null in Equals.
  /// </summary>
  private global::FwInfo info_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwInfo Info {
    get { return info_; }
    set {
      info_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as SetFwInfo);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(SetFwInfo other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Type != other.Type) return false;
    if (!object.Equals(Info, other.Info)) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (Type != global::InfoType.Pending) hash ^= Type.GetHashCode();
    if (info_ != null) hash ^= Info.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Type != global::InfoType.Pending) {
      // 16 = (2 << 3) | 0, a varint for field 2.
      output.WriteRawTag(16);
      output.WriteEnum((int) Type);
    }
    if (info_ != null) {
      // 26 = (3 << 3) | 2, the FwInfo as a length-delimited sub-message.
      output.WriteRawTag(26);
      output.WriteMessage(Info);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (Type != global::InfoType.Pending) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
    }
    if (info_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Info);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(SetFwInfo other) {
    if (other == null) {
      return;
    }
    if (other.Type != global::InfoType.Pending) {
      Type = other.Type;
    }
    // The FwInfo is merged field by field into a new or existing instance, not shared.
    if (other.info_ != null) {
      if (info_ == null) {
        info_ = new global::FwInfo();
      }
      Info.MergeFrom(other.Info);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 16: {
          type_ = (global::InfoType) input.ReadEnum();
          break;
        }
        case 26: {
          // A repeated field 3 merges into the FwInfo already read.
          if (info_ == null) {
            info_ = new global::FwInfo();
          }
          input.ReadMessage(info_);
          break;
        }
      }
    }
  }
}

/// <summary>
/// Asks for the flash-buffer or target transfer status of one firmware part.
/// </summary>
public sealed class GetFwTransferStatus : pb::IMessage<GetFwTransferStatus> {
  private static readonly pb::MessageParser<GetFwTransferStatus> _parser = new pb::MessageParser<GetFwTransferStatus>(() => new GetFwTransferStatus());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<GetFwTransferStatus> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // GetFwTransferStatus is the message at index 10 of the file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[10]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public GetFwTransferStatus() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public GetFwTransferStatus(GetFwTransferStatus other) : this() {
    whichFw_ = other.whichFw_;
    type_ = other.type_;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public GetFwTransferStatus Clone() {
    return new GetFwTransferStatus(this);
  }

  /// <summary>Field number for the "which_fw" field.</summary>
  public const int WhichFwFieldNumber = 1;
  private global::FwType whichFw_ = global::FwType.Controller;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwType WhichFw {
    get { return whichFw_; }
    set {
      whichFw_ = value;
    }
  }

  /// <summary>Field number for the "type" field.</summary>
  public const int TypeFieldNumber = 2;
  /// <summary>
  /// Fbuff is the unset value, so a request for the controller's flash-buffer status is empty
  /// (32 00 inside a DfuMessage).
  /// </summary>
  private global::TransferType type_ = global::TransferType.Fbuff;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::TransferType Type {
    get { return type_; }
    set {
      type_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as GetFwTransferStatus);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(GetFwTransferStatus other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (WhichFw != other.WhichFw) return false;
    if (Type != other.Type) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (WhichFw != global::FwType.Controller) hash ^= WhichFw.GetHashCode();
    if (Type != global::TransferType.Fbuff) hash ^= Type.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (WhichFw != global::FwType.Controller) {
      output.WriteRawTag(8);
      output.WriteEnum((int) WhichFw);
    }
    if (Type != global::TransferType.Fbuff) {
      output.WriteRawTag(16);
      output.WriteEnum((int) Type);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (WhichFw != global::FwType.Controller) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) WhichFw);
    }
    if (Type != global::TransferType.Fbuff) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(GetFwTransferStatus other) {
    if (other == null) {
      return;
    }
    if (other.WhichFw != global::FwType.Controller) {
      WhichFw = other.WhichFw;
    }
    if (other.Type != global::TransferType.Fbuff) {
      Type = other.Type;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 8: {
          whichFw_ = (global::FwType) input.ReadEnum();
          break;
        }
        case 16: {
          type_ = (global::TransferType) input.ReadEnum();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Sets the flash-buffer or target transfer status of one firmware part.
/// </summary>
public sealed class SetFwTransferStatus : pb::IMessage<SetFwTransferStatus> {
  private static readonly pb::MessageParser<SetFwTransferStatus> _parser = new pb::MessageParser<SetFwTransferStatus>(() => new SetFwTransferStatus());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<SetFwTransferStatus> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // SetFwTransferStatus is the message at index 11 of the file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[11]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public SetFwTransferStatus() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public SetFwTransferStatus(SetFwTransferStatus other) : this() {
    whichFw_ = other.whichFw_;
    type_ = other.type_;
    // The FwTransferStatus is cloned, not shared; a null Status stays null.
    Status = other.status_ != null ? other.Status.Clone() : null;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public SetFwTransferStatus Clone() {
    return new SetFwTransferStatus(this);
  }

  /// <summary>Field number for the "which_fw" field.</summary>
  public const int WhichFwFieldNumber = 1;
  private global::FwType whichFw_ = global::FwType.Controller;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwType WhichFw {
    get { return whichFw_; }
    set {
      whichFw_ = value;
    }
  }

  /// <summary>Field number for the "type" field.</summary>
  public const int TypeFieldNumber = 2;
  private global::TransferType type_ = global::TransferType.Fbuff;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::TransferType Type {
    get { return type_; }
    set {
      type_ = value;
    }
  }

  /// <summary>Field number for the "status" field.</summary>
  public const int StatusFieldNumber = 3;
  /// <summary>
  /// Null means absent. The setter stores the reference as given, so a caller that keeps the
  /// SetFwTransferStatus and edits Status changes what the next WriteTo sends.
  /// </summary>
  private global::FwTransferStatus status_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwTransferStatus Status {
    get { return status_; }
    set {
      status_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as SetFwTransferStatus);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(SetFwTransferStatus other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (WhichFw != other.WhichFw) return false;
    if (Type != other.Type) return false;
    if (!object.Equals(Status, other.Status)) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (WhichFw != global::FwType.Controller) hash ^= WhichFw.GetHashCode();
    if (Type != global::TransferType.Fbuff) hash ^= Type.GetHashCode();
    if (status_ != null) hash ^= Status.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (WhichFw != global::FwType.Controller) {
      output.WriteRawTag(8);
      output.WriteEnum((int) WhichFw);
    }
    if (Type != global::TransferType.Fbuff) {
      output.WriteRawTag(16);
      output.WriteEnum((int) Type);
    }
    if (status_ != null) {
      // 26 = (3 << 3) | 2, the FwTransferStatus as a length-delimited sub-message.
      output.WriteRawTag(26);
      output.WriteMessage(Status);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (WhichFw != global::FwType.Controller) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) WhichFw);
    }
    if (Type != global::TransferType.Fbuff) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
    }
    if (status_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Status);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(SetFwTransferStatus other) {
    if (other == null) {
      return;
    }
    if (other.WhichFw != global::FwType.Controller) {
      WhichFw = other.WhichFw;
    }
    if (other.Type != global::TransferType.Fbuff) {
      Type = other.Type;
    }
    if (other.status_ != null) {
      if (status_ == null) {
        status_ = new global::FwTransferStatus();
      }
      Status.MergeFrom(other.Status);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 8: {
          whichFw_ = (global::FwType) input.ReadEnum();
          break;
        }
        case 16: {
          type_ = (global::TransferType) input.ReadEnum();
          break;
        }
        case 26: {
          if (status_ == null) {
            status_ = new global::FwTransferStatus();
          }
          input.ReadMessage(status_);
          break;
        }
      }
    }
  }
}

/// <summary>
/// Asks for the DfuInfo; the single field only gives the message a body.
/// </summary>
public sealed class GetDfuInfo : pb::IMessage<GetDfuInfo> {
  private static readonly pb::MessageParser<GetDfuInfo> _parser = new pb::MessageParser<GetDfuInfo>(() => new GetDfuInfo());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<GetDfuInfo> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // GetDfuInfo is the message at index 12 of the file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[12]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public GetDfuInfo() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public GetDfuInfo(GetDfuInfo other) : this() {
    nop_ = other.nop_;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public GetDfuInfo Clone() {
    return new GetDfuInfo(this);
  }

  /// <summary>Field number for the "nop" field.</summary>
  public const int NopFieldNumber = 1;
  private bool nop_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Nop {
    get { return nop_; }
    set {
      nop_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as GetDfuInfo);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(GetDfuInfo other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Nop != other.Nop) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (Nop != false) hash ^= Nop.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Nop != false) {
      output.WriteRawTag(8);
      output.WriteBool(Nop);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (Nop != false) {
      size += 1 + 1;
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(GetDfuInfo other) {
    if (other == null) {
      return;
    }
    if (other.Nop != false) {
      Nop = other.Nop;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 8: {
          Nop = input.ReadBool();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Selects the firmware part that the following commands address.
/// </summary>
public sealed class SetDfuTarget : pb::IMessage<SetDfuTarget> {
  private static readonly pb::MessageParser<SetDfuTarget> _parser = new pb::MessageParser<SetDfuTarget>(() => new SetDfuTarget());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<SetDfuTarget> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // SetDfuTarget is the message at index 13 of the file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[13]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public SetDfuTarget() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public SetDfuTarget(SetDfuTarget other) : this() {
    whichFw_ = other.whichFw_;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public SetDfuTarget Clone() {
    return new SetDfuTarget(this);
  }

  /// <summary>Field number for the "which_fw" field.</summary>
  public const int WhichFwFieldNumber = 1;
  /// <summary>
  /// Controller is the unset value, so selecting the controller sends an empty body.
  /// </summary>
  private global::FwType whichFw_ = global::FwType.Controller;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwType WhichFw {
    get { return whichFw_; }
    set {
      whichFw_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as SetDfuTarget);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(SetDfuTarget other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (WhichFw != other.WhichFw) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (WhichFw != global::FwType.Controller) hash ^= WhichFw.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (WhichFw != global::FwType.Controller) {
      output.WriteRawTag(8);
      output.WriteEnum((int) WhichFw);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (WhichFw != global::FwType.Controller) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) WhichFw);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(SetDfuTarget other) {
    if (other == null) {
      return;
    }
    if (other.WhichFw != global::FwType.Controller) {
      WhichFw = other.WhichFw;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 8: {
          whichFw_ = (global::FwType) input.ReadEnum();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Tells the device to load the image in its flash buffer into one firmware part.
/// </summary>
public sealed class LoadToTarget : pb::IMessage<LoadToTarget> {
  private static readonly pb::MessageParser<LoadToTarget> _parser = new pb::MessageParser<LoadToTarget>(() => new LoadToTarget());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<LoadToTarget> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // LoadToTarget is the message at index 14 of the file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[14]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public LoadToTarget() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public LoadToTarget(LoadToTarget other) : this() {
    whichFw_ = other.whichFw_;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public LoadToTarget Clone() {
    return new LoadToTarget(this);
  }

  /// <summary>Field number for the "which_fw" field.</summary>
  public const int WhichFwFieldNumber = 1;
  private global::FwType whichFw_ = global::FwType.Controller;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwType WhichFw {
    get { return whichFw_; }
    set {
      whichFw_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as LoadToTarget);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(LoadToTarget other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (WhichFw != other.WhichFw) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (WhichFw != global::FwType.Controller) hash ^= WhichFw.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (WhichFw != global::FwType.Controller) {
      output.WriteRawTag(8);
      output.WriteEnum((int) WhichFw);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (WhichFw != global::FwType.Controller) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) WhichFw);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(LoadToTarget other) {
    if (other == null) {
      return;
    }
    if (other.WhichFw != global::FwType.Controller) {
      WhichFw = other.WhichFw;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 8: {
          whichFw_ = (global::FwType) input.ReadEnum();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Liveness check; the device answers with the same Echo value.
/// </summary>
public sealed class Ping : pb::IMessage<Ping> {
  private static readonly pb::MessageParser<Ping> _parser = new pb::MessageParser<Ping>(() => new Ping());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<Ping> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // Ping is the message at index 15 of the file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[15]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Ping() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Ping(Ping other) : this() {
    echo_ = other.echo_;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Ping Clone() {
    return new Ping(this);
  }

  /// <summary>Field number for the "echo" field.</summary>
  public const int EchoFieldNumber = 1;
  /// <summary>
  /// Zero means unset; other values are written as a varint of 1 to 5 bytes, so Echo = 0x1234
  /// gives 08 B4 24.
  /// </summary>
  private uint echo_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public uint Echo {
    get { return echo_; }
    set {
      echo_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as Ping);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(Ping other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Echo != other.Echo) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (Echo != 0) hash ^= Echo.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Echo != 0) {
      output.WriteRawTag(8);
      output.WriteUInt32(Echo);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (Echo != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Echo);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(Ping other) {
    if (other == null) {
      return;
    }
    if (other.Echo != 0) {
      Echo = other.Echo;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 8: {
          Echo = input.ReadUInt32();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Cancels the running DFU session.
/// </summary>
public sealed class Abort : pb::IMessage<Abort> {
  private static readonly pb::MessageParser<Abort> _parser = new pb::MessageParser<Abort>(() => new Abort());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<Abort> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // Abort is the message at index 16 of the file descriptor, the last before DfuMessage (17).
    get { return global::RkBootReflection.Descriptor.MessageTypes[16]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Abort() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Abort(Abort other) : this() {
    abort_ = other.abort_;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public Abort Clone() {
    return new Abort(this);
  }

  /// <summary>Field number for the "abort" field.</summary>
  public const int Abort_FieldNumber = 1;
  /// <summary>
  /// The property is named Abort_ because a member cannot share its class's name.
  /// </summary>
  private bool abort_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Abort_ {
    get { return abort_; }
    set {
      abort_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as Abort);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(Abort other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Abort_ != other.Abort_) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (Abort_ != false) hash ^= Abort_.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (Abort_ != false) {
      output.WriteRawTag(8);
      output.WriteBool(Abort_);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (Abort_ != false) {
      size += 1 + 1;
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(Abort other) {
    if (other == null) {
      return;
    }
    if (other.Abort_ != false) {
      Abort_ = other.Abort_;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          input.SkipLastField();
          break;
        case 8: {
          Abort_ = input.ReadBool();
          break;
        }
      }
    }
  }
}

#endregion


#endregion Designer generated code
