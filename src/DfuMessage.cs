/*
 * Holds at most one of fifteen sub-messages in a single object slot, with an enum recording which
 * one is live. Every setter, the copy constructor, both MergeFrom overloads and ClearMessageType
 * update the slot and the enum together, so at most one accessor returns non-null at any moment.
 * WriteTo and CalculateSize emit and measure only the live payload as one length-delimited field,
 * and MergeFrom(CodedInputStream) reads such fields back, with the last field read deciding the
 * case. Equals, GetHashCode and the copy constructor also look only at the live case.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages

/// <summary>
/// Sealed, and implements IMessage&lt;DfuMessage&gt;, so Google.Protobuf serializers, parsers and
/// JsonFormatter can handle it like any other message type.
/// </summary>
public sealed class DfuMessage : pb::IMessage<DfuMessage> {
  /// <summary>
  /// Shared parser for reading a DfuMessage from bytes or streams; each parse starts from a fresh
  /// empty instance built by the factory in _parser.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<DfuMessage> Parser { get { return _parser; } }

  /// <summary>
  /// Looks this type up by position 17 in the MessageTypes list of RkBootReflection.Descriptor, so
  /// that position must stay in step with the order of message types the reflection descriptor
  /// holds.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::RkBootReflection.Descriptor.MessageTypes[17]; }
  }

  /// <summary>
  /// Explicit IMessage implementation that returns the same static descriptor, so code holding only
  /// an IMessage reference still reaches this type's field layout.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>
  /// Built once per process; the lambda gives the parser a new DfuMessage with case None to fill on
  /// each parse.
  /// </summary>
  private static readonly pb::MessageParser<DfuMessage> _parser = new pb::MessageParser<DfuMessage>(() => new DfuMessage());
  /// <summary>
  /// The one storage slot for whichever payload is live; it is typed object because the fifteen
  /// payload types share no common base here, and each getter casts it back only after checking
  /// messageTypeCase_.
  /// </summary>
  private object messageType_;
  /// <summary>
  /// Each member's number equals the wire field number of the payload it names, for example Ping =
  /// 11 matches PingFieldNumber, and GetHashCode mixes these numbers into the hash; None = 0 means
  /// no payload is set.
  /// </summary>
  public enum MessageTypeOneofCase {
    None = 0,
    Data = 1,
    StartDfu = 2,
    GetDfuInfo = 3,
    SetDfuTarget = 4,
    FwInfo = 5,
    GetFwXstatus = 6,
    SetFwXstatus = 7,
    FwXstatus = 8,
    GetFwInfo = 9,
    SetFwInfo = 10,
    Ping = 11,
    DfuInfo = 12,
    LoadToTarget = 13,
    Abort = 14,
    Response = 15,
  }
  /// <summary>
  /// Starts at None, so a new message reports no payload and WriteTo writes zero bytes for it.
  /// </summary>
  private MessageTypeOneofCase messageTypeCase_ = MessageTypeOneofCase.None;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public DfuMessage() {
  }

  /// <summary>
  /// Deep copy: only the live case is copied, through that payload's own Clone, so later edits to
  /// the copy's payload do not reach the source; when the source's case is None, no case matches
  /// and the copy stays empty.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public DfuMessage(DfuMessage other) : this() {
    switch (other.MessageTypeCase) {
      case MessageTypeOneofCase.Data:
        Data = other.Data.Clone();
        break;
      case MessageTypeOneofCase.StartDfu:
        StartDfu = other.StartDfu.Clone();
        break;
      case MessageTypeOneofCase.GetDfuInfo:
        GetDfuInfo = other.GetDfuInfo.Clone();
        break;
      case MessageTypeOneofCase.SetDfuTarget:
        SetDfuTarget = other.SetDfuTarget.Clone();
        break;
      case MessageTypeOneofCase.FwInfo:
        FwInfo = other.FwInfo.Clone();
        break;
      case MessageTypeOneofCase.GetFwXstatus:
        GetFwXstatus = other.GetFwXstatus.Clone();
        break;
      case MessageTypeOneofCase.SetFwXstatus:
        SetFwXstatus = other.SetFwXstatus.Clone();
        break;
      case MessageTypeOneofCase.FwXstatus:
        FwXstatus = other.FwXstatus.Clone();
        break;
      case MessageTypeOneofCase.GetFwInfo:
        GetFwInfo = other.GetFwInfo.Clone();
        break;
      case MessageTypeOneofCase.SetFwInfo:
        SetFwInfo = other.SetFwInfo.Clone();
        break;
      case MessageTypeOneofCase.Ping:
        Ping = other.Ping.Clone();
        break;
      case MessageTypeOneofCase.DfuInfo:
        DfuInfo = other.DfuInfo.Clone();
        break;
      case MessageTypeOneofCase.LoadToTarget:
        LoadToTarget = other.LoadToTarget.Clone();
        break;
      case MessageTypeOneofCase.Abort:
        Abort = other.Abort.Clone();
        break;
      case MessageTypeOneofCase.Response:
        Response = other.Response.Clone();
        break;
    }
  }

  /// <summary>
  /// Delegates to the copy constructor, so the clone owns separate payload objects rather than
  /// sharing the source's.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public DfuMessage Clone() {
    return new DfuMessage(this);
  }

  /// <summary>
  /// Field number 1, which WriteTo turns into tag 10 and MergeFrom(CodedInputStream) matches as
  /// case 10.
  /// </summary>
  public const int DataFieldNumber = 1;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Data Data {
    // Returns null whenever another payload is live, even though messageType_ is not null, so
    // callers must test for null or check MessageTypeCase before using the result.
    get { return messageTypeCase_ == MessageTypeOneofCase.Data ? (global::Data) messageType_ : null; }
    // Assigning any payload overwrites the shared slot, which silently drops whatever other
    // payload was set before; assigning null clears the message to None instead of leaving a null
    // Data case.
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.Data;
    }
  }

  public const int StartDfuFieldNumber = 2;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::StartDfu StartDfu {
    get { return messageTypeCase_ == MessageTypeOneofCase.StartDfu ? (global::StartDfu) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.StartDfu;
    }
  }

  public const int GetDfuInfoFieldNumber = 3;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::GetDfuInfo GetDfuInfo {
    get { return messageTypeCase_ == MessageTypeOneofCase.GetDfuInfo ? (global::GetDfuInfo) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.GetDfuInfo;
    }
  }

  public const int SetDfuTargetFieldNumber = 4;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::SetDfuTarget SetDfuTarget {
    get { return messageTypeCase_ == MessageTypeOneofCase.SetDfuTarget ? (global::SetDfuTarget) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.SetDfuTarget;
    }
  }

  public const int FwInfoFieldNumber = 5;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::FwInfo FwInfo {
    get { return messageTypeCase_ == MessageTypeOneofCase.FwInfo ? (global::FwInfo) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.FwInfo;
    }
  }

  /// <summary>
  /// The property is named GetFwXstatus but holds a GetFwTransferStatus; the same pairing applies
  /// to SetFwXstatus and FwXstatus below, and only these property names appear in the enum and in
  /// MessageTypeCase.
  /// </summary>
  public const int GetFwXstatusFieldNumber = 6;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::GetFwTransferStatus GetFwXstatus {
    get { return messageTypeCase_ == MessageTypeOneofCase.GetFwXstatus ? (global::GetFwTransferStatus) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.GetFwXstatus;
    }
  }

  public const int SetFwXstatusFieldNumber = 7;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::SetFwTransferStatus SetFwXstatus {
    get { return messageTypeCase_ == MessageTypeOneofCase.SetFwXstatus ? (global::SetFwTransferStatus) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.SetFwXstatus;
    }
  }

  public const int FwXstatusFieldNumber = 8;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::FwTransferStatus FwXstatus {
    get { return messageTypeCase_ == MessageTypeOneofCase.FwXstatus ? (global::FwTransferStatus) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.FwXstatus;
    }
  }

  public const int GetFwInfoFieldNumber = 9;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::GetFwInfo GetFwInfo {
    get { return messageTypeCase_ == MessageTypeOneofCase.GetFwInfo ? (global::GetFwInfo) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.GetFwInfo;
    }
  }

  public const int SetFwInfoFieldNumber = 10;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::SetFwInfo SetFwInfo {
    get { return messageTypeCase_ == MessageTypeOneofCase.SetFwInfo ? (global::SetFwInfo) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.SetFwInfo;
    }
  }

  public const int PingFieldNumber = 11;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Ping Ping {
    get { return messageTypeCase_ == MessageTypeOneofCase.Ping ? (global::Ping) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.Ping;
    }
  }

  public const int DfuInfoFieldNumber = 12;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::DfuInfo DfuInfo {
    get { return messageTypeCase_ == MessageTypeOneofCase.DfuInfo ? (global::DfuInfo) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.DfuInfo;
    }
  }

  public const int LoadToTargetFieldNumber = 13;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::LoadToTarget LoadToTarget {
    get { return messageTypeCase_ == MessageTypeOneofCase.LoadToTarget ? (global::LoadToTarget) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.LoadToTarget;
    }
  }

  public const int AbortFieldNumber = 14;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Abort Abort {
    get { return messageTypeCase_ == MessageTypeOneofCase.Abort ? (global::Abort) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.Abort;
    }
  }

  public const int ResponseFieldNumber = 15;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Response Response {
    get { return messageTypeCase_ == MessageTypeOneofCase.Response ? (global::Response) messageType_ : null; }
    set {
      messageType_ = value;
      messageTypeCase_ = value == null ? MessageTypeOneofCase.None : MessageTypeOneofCase.Response;
    }
  }

  /// <summary>
  /// Read this before the payload accessors to tell which one holds data; it returns None for an
  /// empty message and after a payload was set to null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MessageTypeOneofCase MessageTypeCase {
    get { return messageTypeCase_; }
  }

  /// <summary>
  /// Clears the tag before the slot; afterwards every accessor returns null and WriteTo writes
  /// nothing.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMessageType() {
    messageTypeCase_ = MessageTypeOneofCase.None;
    messageType_ = null;
  }

  /// <summary>
  /// A null or non-DfuMessage argument makes the as cast yield null, which the typed overload turns
  /// into false.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as DfuMessage);
  }

  /// <summary>
  /// Value equality: two distinct instances are equal when the same case is live and the live
  /// payloads are equal by their own Equals.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(DfuMessage other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Accessors that are not live return null on both sides, and object.Equals(null, null) is
    // true, so in effect only the live payloads are compared; a message with Ping set and one with
    // Abort set differ at the Ping line, because one side returns null there.
    if (!object.Equals(Data, other.Data)) return false;
    if (!object.Equals(StartDfu, other.StartDfu)) return false;
    if (!object.Equals(GetDfuInfo, other.GetDfuInfo)) return false;
    if (!object.Equals(SetDfuTarget, other.SetDfuTarget)) return false;
    if (!object.Equals(FwInfo, other.FwInfo)) return false;
    if (!object.Equals(GetFwXstatus, other.GetFwXstatus)) return false;
    if (!object.Equals(SetFwXstatus, other.SetFwXstatus)) return false;
    if (!object.Equals(FwXstatus, other.FwXstatus)) return false;
    if (!object.Equals(GetFwInfo, other.GetFwInfo)) return false;
    if (!object.Equals(SetFwInfo, other.SetFwInfo)) return false;
    if (!object.Equals(Ping, other.Ping)) return false;
    if (!object.Equals(DfuInfo, other.DfuInfo)) return false;
    if (!object.Equals(LoadToTarget, other.LoadToTarget)) return false;
    if (!object.Equals(Abort, other.Abort)) return false;
    if (!object.Equals(Response, other.Response)) return false;
    // Two empty messages pass every payload check with nulls, and this line then confirms both
    // cases are None.
    if (MessageTypeCase != other.MessageTypeCase) return false;
    return true;
  }

  /// <summary>
  /// Mixes the live payload's hash with the case number so that equal messages hash equally, as
  /// Equals requires.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Example: an empty message ends as 1 ^ 0 = 1, and a message with Ping set ends as 1 ^
    // Ping.GetHashCode() ^ 11.
    int hash = 1;
    if (messageTypeCase_ == MessageTypeOneofCase.Data) hash ^= Data.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.StartDfu) hash ^= StartDfu.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.GetDfuInfo) hash ^= GetDfuInfo.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.SetDfuTarget) hash ^= SetDfuTarget.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.FwInfo) hash ^= FwInfo.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.GetFwXstatus) hash ^= GetFwXstatus.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.SetFwXstatus) hash ^= SetFwXstatus.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.FwXstatus) hash ^= FwXstatus.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.GetFwInfo) hash ^= GetFwInfo.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.SetFwInfo) hash ^= SetFwInfo.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.Ping) hash ^= Ping.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.DfuInfo) hash ^= DfuInfo.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.LoadToTarget) hash ^= LoadToTarget.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.Abort) hash ^= Abort.GetHashCode();
    if (messageTypeCase_ == MessageTypeOneofCase.Response) hash ^= Response.GetHashCode();
    // XORs in the case number, so payloads that hash the same but sit in different cases still
    // tend to produce different results.
    hash ^= (int) messageTypeCase_;
    return hash;
  }

  /// <summary>
  /// Uses the library's diagnostic JSON formatter; the text is meant for logs and debugging, not as
  /// a wire or storage format.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Writes at most one field, because only one of the case tests below can match; an empty message
  /// writes zero bytes.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (messageTypeCase_ == MessageTypeOneofCase.Data) {
      // Tag 10 is (field 1 << 3) | wire type 2 for length-delimited data, which is 8 + 2; the
      // other tags follow the same rule, for example StartDfu 2 gives 18 and Response 15 gives
      // 122, and WriteMessage then writes the length prefix and the payload's bytes.
      output.WriteRawTag(10);
      output.WriteMessage(Data);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.StartDfu) {
      output.WriteRawTag(18);
      output.WriteMessage(StartDfu);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.GetDfuInfo) {
      output.WriteRawTag(26);
      output.WriteMessage(GetDfuInfo);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.SetDfuTarget) {
      output.WriteRawTag(34);
      output.WriteMessage(SetDfuTarget);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.FwInfo) {
      output.WriteRawTag(42);
      output.WriteMessage(FwInfo);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.GetFwXstatus) {
      output.WriteRawTag(50);
      output.WriteMessage(GetFwXstatus);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.SetFwXstatus) {
      output.WriteRawTag(58);
      output.WriteMessage(SetFwXstatus);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.FwXstatus) {
      output.WriteRawTag(66);
      output.WriteMessage(FwXstatus);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.GetFwInfo) {
      output.WriteRawTag(74);
      output.WriteMessage(GetFwInfo);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.SetFwInfo) {
      output.WriteRawTag(82);
      output.WriteMessage(SetFwInfo);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.Ping) {
      output.WriteRawTag(90);
      output.WriteMessage(Ping);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.DfuInfo) {
      output.WriteRawTag(98);
      output.WriteMessage(DfuInfo);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.LoadToTarget) {
      output.WriteRawTag(106);
      output.WriteMessage(LoadToTarget);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.Abort) {
      output.WriteRawTag(114);
      output.WriteMessage(Abort);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.Response) {
      output.WriteRawTag(122);
      output.WriteMessage(Response);
    }
  }

  /// <summary>
  /// Must agree byte for byte with WriteTo, since length-prefixed framing around this message
  /// relies on the computed size; returns 0 when no payload is set.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (messageTypeCase_ == MessageTypeOneofCase.Data) {
      // The 1 counts the tag byte: every tag here, up to 122 for field 15, is below 128 and so
      // fits in a one-byte varint, and ComputeMessageSize adds the payload's length prefix and
      // body.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Data);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.StartDfu) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(StartDfu);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.GetDfuInfo) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetDfuInfo);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.SetDfuTarget) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetDfuTarget);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.FwInfo) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(FwInfo);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.GetFwXstatus) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetFwXstatus);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.SetFwXstatus) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetFwXstatus);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.FwXstatus) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(FwXstatus);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.GetFwInfo) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(GetFwInfo);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.SetFwInfo) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetFwInfo);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.Ping) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Ping);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.DfuInfo) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DfuInfo);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.LoadToTarget) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(LoadToTarget);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.Abort) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Abort);
    }
    if (messageTypeCase_ == MessageTypeOneofCase.Response) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Response);
    }
    return size;
  }

  /// <summary>
  /// Merging a null message does nothing; otherwise the other message's live case replaces this
  /// message's payload.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(DfuMessage other) {
    if (other == null) {
      return;
    }
    // When other is empty, no case matches and this message keeps its current payload.
    switch (other.MessageTypeCase) {
      case MessageTypeOneofCase.Data:
        // Stores other's current Data object itself rather than a Clone of it, unlike the copy
        // constructor, and it replaces any existing Data payload rather than merging field by
        // field; the other cases below do the same.
        Data = other.Data;
        break;
      case MessageTypeOneofCase.StartDfu:
        StartDfu = other.StartDfu;
        break;
      case MessageTypeOneofCase.GetDfuInfo:
        GetDfuInfo = other.GetDfuInfo;
        break;
      case MessageTypeOneofCase.SetDfuTarget:
        SetDfuTarget = other.SetDfuTarget;
        break;
      case MessageTypeOneofCase.FwInfo:
        FwInfo = other.FwInfo;
        break;
      case MessageTypeOneofCase.GetFwXstatus:
        GetFwXstatus = other.GetFwXstatus;
        break;
      case MessageTypeOneofCase.SetFwXstatus:
        SetFwXstatus = other.SetFwXstatus;
        break;
      case MessageTypeOneofCase.FwXstatus:
        FwXstatus = other.FwXstatus;
        break;
      case MessageTypeOneofCase.GetFwInfo:
        GetFwInfo = other.GetFwInfo;
        break;
      case MessageTypeOneofCase.SetFwInfo:
        SetFwInfo = other.SetFwInfo;
        break;
      case MessageTypeOneofCase.Ping:
        Ping = other.Ping;
        break;
      case MessageTypeOneofCase.DfuInfo:
        DfuInfo = other.DfuInfo;
        break;
      case MessageTypeOneofCase.LoadToTarget:
        LoadToTarget = other.LoadToTarget;
        break;
      case MessageTypeOneofCase.Abort:
        Abort = other.Abort;
        break;
      case MessageTypeOneofCase.Response:
        Response = other.Response;
        break;
    }
  }

  /// <summary>
  /// Reads tag after tag until ReadTag returns 0, which marks the end of the current input or of
  /// the enclosing length-limited message, and dispatches each tag to its payload.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        // Tags for unknown field numbers, or known numbers sent with another wire type, are
        // skipped and not kept, so re-serializing this message drops them.
        default:
          input.SkipLastField();
          break;
        case 10: {
          global::Data subBuilder = new global::Data();
          // If the same payload is already live, whether from earlier bytes or from before this
          // call, its contents seed the new builder, so a repeated field 1 merges into the
          // existing Data; a different payload that was live is dropped when the setter below
          // runs.
          if (messageTypeCase_ == MessageTypeOneofCase.Data) {
            subBuilder.MergeFrom(Data);
          }
          // ReadMessage reads the length prefix and then parses exactly that many bytes into the
          // builder, leaving the outer loop positioned at the next tag.
          input.ReadMessage(subBuilder);
          // The setter both stores the builder and marks Data as the live case, so if several
          // payload fields appear in one input, the last one read decides MessageTypeCase.
          Data = subBuilder;
          break;
        }
        case 18: {
          global::StartDfu subBuilder = new global::StartDfu();
          if (messageTypeCase_ == MessageTypeOneofCase.StartDfu) {
            subBuilder.MergeFrom(StartDfu);
          }
          input.ReadMessage(subBuilder);
          StartDfu = subBuilder;
          break;
        }
        case 26: {
          global::GetDfuInfo subBuilder = new global::GetDfuInfo();
          if (messageTypeCase_ == MessageTypeOneofCase.GetDfuInfo) {
            subBuilder.MergeFrom(GetDfuInfo);
          }
          input.ReadMessage(subBuilder);
          GetDfuInfo = subBuilder;
          break;
        }
        case 34: {
          global::SetDfuTarget subBuilder = new global::SetDfuTarget();
          if (messageTypeCase_ == MessageTypeOneofCase.SetDfuTarget) {
            subBuilder.MergeFrom(SetDfuTarget);
          }
          input.ReadMessage(subBuilder);
          SetDfuTarget = subBuilder;
          break;
        }
        case 42: {
          global::FwInfo subBuilder = new global::FwInfo();
          if (messageTypeCase_ == MessageTypeOneofCase.FwInfo) {
            subBuilder.MergeFrom(FwInfo);
          }
          input.ReadMessage(subBuilder);
          FwInfo = subBuilder;
          break;
        }
        case 50: {
          global::GetFwTransferStatus subBuilder = new global::GetFwTransferStatus();
          if (messageTypeCase_ == MessageTypeOneofCase.GetFwXstatus) {
            subBuilder.MergeFrom(GetFwXstatus);
          }
          input.ReadMessage(subBuilder);
          GetFwXstatus = subBuilder;
          break;
        }
        case 58: {
          global::SetFwTransferStatus subBuilder = new global::SetFwTransferStatus();
          if (messageTypeCase_ == MessageTypeOneofCase.SetFwXstatus) {
            subBuilder.MergeFrom(SetFwXstatus);
          }
          input.ReadMessage(subBuilder);
          SetFwXstatus = subBuilder;
          break;
        }
        case 66: {
          global::FwTransferStatus subBuilder = new global::FwTransferStatus();
          if (messageTypeCase_ == MessageTypeOneofCase.FwXstatus) {
            subBuilder.MergeFrom(FwXstatus);
          }
          input.ReadMessage(subBuilder);
          FwXstatus = subBuilder;
          break;
        }
        case 74: {
          global::GetFwInfo subBuilder = new global::GetFwInfo();
          if (messageTypeCase_ == MessageTypeOneofCase.GetFwInfo) {
            subBuilder.MergeFrom(GetFwInfo);
          }
          input.ReadMessage(subBuilder);
          GetFwInfo = subBuilder;
          break;
        }
        case 82: {
          global::SetFwInfo subBuilder = new global::SetFwInfo();
          if (messageTypeCase_ == MessageTypeOneofCase.SetFwInfo) {
            subBuilder.MergeFrom(SetFwInfo);
          }
          input.ReadMessage(subBuilder);
          SetFwInfo = subBuilder;
          break;
        }
        case 90: {
          global::Ping subBuilder = new global::Ping();
          if (messageTypeCase_ == MessageTypeOneofCase.Ping) {
            subBuilder.MergeFrom(Ping);
          }
          input.ReadMessage(subBuilder);
          Ping = subBuilder;
          break;
        }
        case 98: {
          global::DfuInfo subBuilder = new global::DfuInfo();
          if (messageTypeCase_ == MessageTypeOneofCase.DfuInfo) {
            subBuilder.MergeFrom(DfuInfo);
          }
          input.ReadMessage(subBuilder);
          DfuInfo = subBuilder;
          break;
        }
        case 106: {
          global::LoadToTarget subBuilder = new global::LoadToTarget();
          if (messageTypeCase_ == MessageTypeOneofCase.LoadToTarget) {
            subBuilder.MergeFrom(LoadToTarget);
          }
          input.ReadMessage(subBuilder);
          LoadToTarget = subBuilder;
          break;
        }
        case 114: {
          global::Abort subBuilder = new global::Abort();
          if (messageTypeCase_ == MessageTypeOneofCase.Abort) {
            subBuilder.MergeFrom(Abort);
          }
          input.ReadMessage(subBuilder);
          Abort = subBuilder;
          break;
        }
        // Tag 122 is (15 << 3) | 2, the Response field, and it follows the same seed, read and
        // assign steps as every case above.
        case 122: {
          global::Response subBuilder = new global::Response();
          if (messageTypeCase_ == MessageTypeOneofCase.Response) {
            subBuilder.MergeFrom(Response);
          }
          input.ReadMessage(subBuilder);
          Response = subBuilder;
          break;
        }
      }
    }
  }
}
#endregion


#endregion Designer generated code
