/*
 * Three protobuf message classes nest into one status tree: DfuStatus holds a FwStatus for each of
 * eight firmware parts plus one DfuInfo, and each FwStatus holds a current and a pending FwInfo
 * plus two FwTransferStatus records. Every class follows the same cycle.
 * MergeFrom(CodedInputStream) reads wire tags and fills fields, creating sub-messages on demand.
 * WriteTo emits the set fields in field-number order, and CalculateSize must return exactly the
 * number of bytes WriteTo produces. Message fields use null to mean absent, while DfuInfo's
 * scalars use their default values to mean absent, so those defaults are never written and
 * MergeFrom(DfuInfo) never copies them.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
/// <summary>
/// Firmware status
/// </summary>
public sealed class FwStatus : pb::IMessage<FwStatus> {
  /// <summary>
  /// Shared parser whose factory builds an empty FwStatus, which parsing then fills through
  /// MergeFrom(CodedInputStream); it is static and readonly, so every caller uses the same
  /// instance.
  /// </summary>
  private static readonly pb::MessageParser<FwStatus> _parser = new pb::MessageParser<FwStatus>(() => new FwStatus());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<FwStatus> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // FwStatus is the message at index 2 of RkBootReflection's file descriptor; the index has to
    // match that descriptor's message order, or reflection and JSON output describe the wrong
    // message.
    get { return global::RkBootReflection.Descriptor.MessageTypes[2]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    // The explicit interface member returns the static descriptor, so reflection through an
    // instance and through the type see the same descriptor.
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public FwStatus() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public FwStatus(FwStatus other) : this() {
    // Each present sub-message is cloned rather than shared, so editing the copy's CurrFwInfo
    // leaves the source untouched; a null field stays null in the copy.
    CurrFwInfo = other.currFwInfo_ != null ? other.CurrFwInfo.Clone() : null;
    PendFwInfo = other.pendFwInfo_ != null ? other.PendFwInfo.Clone() : null;
    FbuffStatus = other.fbuffStatus_ != null ? other.FbuffStatus.Clone() : null;
    TargetStatus = other.targetStatus_ != null ? other.TargetStatus.Clone() : null;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public FwStatus Clone() {
    // Delegates to the copy constructor, so the clone is deep for all four fields.
    return new FwStatus(this);
  }

  /// <summary>Field number for the "currFwInfo" field.</summary>
  public const int CurrFwInfoFieldNumber = 1;
  /// <summary>
  /// Null means the field is absent: WriteTo skips it, Equals treats it as different from an empty
  /// FwInfo, and both MergeFrom overloads create it on first use.
  /// </summary>
  private global::FwInfo currFwInfo_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwInfo CurrFwInfo {
    get { return currFwInfo_; }
    set {
      // The setter stores the reference as given, without a copy or a null check, so two messages
      // can share one FwInfo and assigning null clears the field.
      currFwInfo_ = value;
    }
  }

  /// <summary>Field number for the "pendFwInfo" field.</summary>
  public const int PendFwInfoFieldNumber = 2;
  private global::FwInfo pendFwInfo_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwInfo PendFwInfo {
    get { return pendFwInfo_; }
    set {
      pendFwInfo_ = value;
    }
  }

  /// <summary>Field number for the "fbuffStatus" field.</summary>
  public const int FbuffStatusFieldNumber = 3;
  /// <summary>
  /// fbuffStatus_ and targetStatus_ share the FwTransferStatus type but are separate fields 3 and
  /// 4, compared, hashed and serialized independently.
  /// </summary>
  private global::FwTransferStatus fbuffStatus_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwTransferStatus FbuffStatus {
    get { return fbuffStatus_; }
    set {
      fbuffStatus_ = value;
    }
  }

  /// <summary>Field number for the "targetStatus" field.</summary>
  public const int TargetStatusFieldNumber = 4;
  private global::FwTransferStatus targetStatus_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwTransferStatus TargetStatus {
    get { return targetStatus_; }
    set {
      targetStatus_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    // The as-cast yields null for any object that is not an FwStatus, and the typed overload turns
    // that null into false.
    return Equals(other as FwStatus);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(FwStatus other) {
    // Null is never equal, and the same reference short-circuits to true before any field is
    // compared.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals is true when both sides are null, false when only one is, and otherwise calls
    // FwInfo.Equals; a null field and an empty FwInfo therefore differ, as they do on the wire,
    // where an empty sub-message still costs two bytes.
    if (!object.Equals(CurrFwInfo, other.CurrFwInfo)) return false;
    if (!object.Equals(PendFwInfo, other.PendFwInfo)) return false;
    if (!object.Equals(FbuffStatus, other.FbuffStatus)) return false;
    if (!object.Equals(TargetStatus, other.TargetStatus)) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each present field, so an FwStatus with no fields hashes
    // to 1; it uses the same fields as Equals, so equal messages hash equal.
    int hash = 1;
    if (currFwInfo_ != null) hash ^= CurrFwInfo.GetHashCode();
    if (pendFwInfo_ != null) hash ^= PendFwInfo.GetHashCode();
    if (fbuffStatus_ != null) hash ^= FbuffStatus.GetHashCode();
    if (targetStatus_ != null) hash ^= TargetStatus.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    // JsonFormatter.ToDiagnosticString renders the message as JSON text, following the
    // descriptor's field names.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (currFwInfo_ != null) {
      // A tag byte is (field number << 3) | wire type: 10 = (1 << 3) | 2 marks field 1 as
      // length-delimited, and 18, 26 and 34 are fields 2, 3 and 4 in the same way; WriteMessage
      // then writes the sub-message's length followed by its bytes.
      output.WriteRawTag(10);
      output.WriteMessage(CurrFwInfo);
    }
    if (pendFwInfo_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(PendFwInfo);
    }
    if (fbuffStatus_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(FbuffStatus);
    }
    if (targetStatus_ != null) {
      output.WriteRawTag(34);
      output.WriteMessage(TargetStatus);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    // Each present field costs one tag byte, because field numbers up to 15 fit in a single varint
    // byte, plus ComputeMessageSize, which counts the length prefix and the body; a CurrFwInfo
    // with a 5-byte body adds 1 + (1 + 5) = 7.
    int size = 0;
    if (currFwInfo_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(CurrFwInfo);
    }
    if (pendFwInfo_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PendFwInfo);
    }
    if (fbuffStatus_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(FbuffStatus);
    }
    if (targetStatus_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(TargetStatus);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(FwStatus other) {
    // A null source is ignored and leaves this message unchanged.
    if (other == null) {
      return;
    }
    // Sub-messages are merged recursively rather than replaced: this keeps the fields that other
    // leaves unset. A missing target is created empty first, so the merge copies into a new object
    // instead of sharing other's instance.
    if (other.currFwInfo_ != null) {
      if (currFwInfo_ == null) {
        currFwInfo_ = new global::FwInfo();
      }
      CurrFwInfo.MergeFrom(other.CurrFwInfo);
    }
    if (other.pendFwInfo_ != null) {
      if (pendFwInfo_ == null) {
        pendFwInfo_ = new global::FwInfo();
      }
      PendFwInfo.MergeFrom(other.PendFwInfo);
    }
    if (other.fbuffStatus_ != null) {
      if (fbuffStatus_ == null) {
        fbuffStatus_ = new global::FwTransferStatus();
      }
      FbuffStatus.MergeFrom(other.FbuffStatus);
    }
    if (other.targetStatus_ != null) {
      if (targetStatus_ == null) {
        targetStatus_ = new global::FwTransferStatus();
      }
      TargetStatus.MergeFrom(other.TargetStatus);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or at the end of the current length-limited
    // sub-message, and that ends the loop.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any unrecognised tag, including a known field number sent with another wire type, is
          // skipped and discarded, so re-serializing the message drops it.
          input.SkipLastField();
          break;
        case 10: {
          // A second occurrence of field 1 merges into the FwInfo already read rather than
          // replacing it, as protobuf requires for embedded messages.
          if (currFwInfo_ == null) {
            currFwInfo_ = new global::FwInfo();
          }
          // ReadMessage reads the length prefix, limits the input to that many bytes and runs the
          // sub-message's own MergeFrom inside that limit.
          input.ReadMessage(currFwInfo_);
          break;
        }
        case 18: {
          if (pendFwInfo_ == null) {
            pendFwInfo_ = new global::FwInfo();
          }
          input.ReadMessage(pendFwInfo_);
          break;
        }
        case 26: {
          if (fbuffStatus_ == null) {
            fbuffStatus_ = new global::FwTransferStatus();
          }
          input.ReadMessage(fbuffStatus_);
          break;
        }
        case 34: {
          if (targetStatus_ == null) {
            targetStatus_ = new global::FwTransferStatus();
          }
          input.ReadMessage(targetStatus_);
          break;
        }
      }
    }
  }
}

/// <summary>
/// DFU Info
/// </summary>
public sealed class DfuInfo : pb::IMessage<DfuInfo> {
  /// <summary>
  /// Shared parser that builds an empty DfuInfo for each parse.
  /// </summary>
  private static readonly pb::MessageParser<DfuInfo> _parser = new pb::MessageParser<DfuInfo>(() => new DfuInfo());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<DfuInfo> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // DfuInfo is the message at index 3 of the same file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[3]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DfuInfo() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DfuInfo(DfuInfo other) : this() {
    // All three fields are value types, so plain assignment already gives an independent copy.
    dfuState_ = other.dfuState_;
    flashBuffSize_ = other.flashBuffSize_;
    fwType_ = other.fwType_;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DfuInfo Clone() {
    return new DfuInfo(this);
  }

  /// <summary>Field number for the "dfuState" field.</summary>
  public const int DfuStateFieldNumber = 1;
  /// <summary>
  /// DfuInit is the value this class treats as unset: it is never written, it is left out of the
  /// hash, and MergeFrom(DfuInfo) never copies it.
  /// </summary>
  private global::DfuState dfuState_ = global::DfuState.DfuInit;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::DfuState DfuState {
    get { return dfuState_; }
    set {
      dfuState_ = value;
    }
  }

  /// <summary>Field number for the "flashBuffSize" field.</summary>
  public const int FlashBuffSizeFieldNumber = 2;
  /// <summary>
  /// Zero means unset; as a uint it ranges from 0 to 4294967295 and is written as a varint of 1 to
  /// 5 bytes.
  /// </summary>
  private uint flashBuffSize_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public uint FlashBuffSize {
    get { return flashBuffSize_; }
    set {
      flashBuffSize_ = value;
    }
  }

  /// <summary>Field number for the "fwType" field.</summary>
  public const int FwTypeFieldNumber = 3;
  /// <summary>
  /// Controller is the unset value, so a message whose FwType is Controller writes no field 3, and
  /// a reader cannot tell Controller from absent.
  /// </summary>
  private global::FwType fwType_ = global::FwType.Controller;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwType FwType {
    get { return fwType_; }
    set {
      fwType_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    // A non-DfuInfo argument becomes null and yields false.
    return Equals(other as DfuInfo);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(DfuInfo other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares all three fields, defaults included; the hash skips defaults, which stays
    // consistent because a default contributes nothing on either side.
    if (DfuState != other.DfuState) return false;
    if (FlashBuffSize != other.FlashBuffSize) return false;
    if (FwType != other.FwType) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    // With DfuState at DfuInit, FlashBuffSize 0 and FwType Controller, no branch runs and the hash
    // is 1.
    if (DfuState != global::DfuState.DfuInit) hash ^= DfuState.GetHashCode();
    if (FlashBuffSize != 0) hash ^= FlashBuffSize.GetHashCode();
    if (FwType != global::FwType.Controller) hash ^= FwType.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    if (DfuState != global::DfuState.DfuInit) {
      // 8 = (1 << 3) | 0 marks field 1 as a varint, and the enum is written as its integer value.
      output.WriteRawTag(8);
      output.WriteEnum((int) DfuState);
    }
    if (FlashBuffSize != 0) {
      // 16 = (2 << 3) | 0; for example 4096 is below 16384 and fits in a two-byte varint, so this
      // field takes 3 bytes with its tag.
      output.WriteRawTag(16);
      output.WriteUInt32(FlashBuffSize);
    }
    if (FwType != global::FwType.Controller) {
      // 24 = (3 << 3) | 0, a varint for field 3.
      output.WriteRawTag(24);
      output.WriteEnum((int) FwType);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    // Mirrors WriteTo field by field; a DfuInfo with only FlashBuffSize 4096 set gives 1 + 2 = 3
    // bytes.
    if (DfuState != global::DfuState.DfuInit) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) DfuState);
    }
    if (FlashBuffSize != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(FlashBuffSize);
    }
    if (FwType != global::FwType.Controller) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) FwType);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(DfuInfo other) {
    if (other == null) {
      return;
    }
    // Only non-default values are copied, so merging in a DfuInfo whose DfuState is DfuInit cannot
    // reset this object's DfuState; clearing it needs a direct assignment.
    if (other.DfuState != global::DfuState.DfuInit) {
      DfuState = other.DfuState;
    }
    if (other.FlashBuffSize != 0) {
      FlashBuffSize = other.FlashBuffSize;
    }
    if (other.FwType != global::FwType.Controller) {
      FwType = other.FwType;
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
          // The cast has no range check, so a number not declared in DfuState is kept as that
          // integer value; unlike MergeFrom(DfuInfo), this path assigns even a default value when
          // the wire carries one, and the last occurrence wins.
          dfuState_ = (global::DfuState) input.ReadEnum();
          break;
        }
        case 16: {
          // Goes through the property setter, which has the same effect as writing the field.
          FlashBuffSize = input.ReadUInt32();
          break;
        }
        case 24: {
          fwType_ = (global::FwType) input.ReadEnum();
          break;
        }
      }
    }
  }
}

/// <summary>
/// DFU Status
/// </summary>
public sealed class DfuStatus : pb::IMessage<DfuStatus> {
  /// <summary>
  /// Shared parser that builds an empty DfuStatus, the root of the status tree.
  /// </summary>
  private static readonly pb::MessageParser<DfuStatus> _parser = new pb::MessageParser<DfuStatus>(() => new DfuStatus());

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<DfuStatus> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // DfuStatus is the message at index 4 of the file descriptor.
    get { return global::RkBootReflection.Descriptor.MessageTypes[4]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DfuStatus() {
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DfuStatus(DfuStatus other) : this() {
    // Each of the nine present sub-messages is cloned, and FwStatus.Clone in turn clones its own
    // members, so the whole tree is copied rather than shared.
    ControllerStatus = other.controllerStatus_ != null ? other.ControllerStatus.Clone() : null;
    MonitorStatus = other.monitorStatus_ != null ? other.MonitorStatus.Clone() : null;
    UiLoaderStatus = other.uiLoaderStatus_ != null ? other.UiLoaderStatus.Clone() : null;
    UiAppStatus = other.uiAppStatus_ != null ? other.UiAppStatus.Clone() : null;
    RbleStatus = other.rbleStatus_ != null ? other.RbleStatus.Clone() : null;
    MbleStatus = other.mbleStatus_ != null ? other.MbleStatus.Clone() : null;
    GsmStatus = other.gsmStatus_ != null ? other.GsmStatus.Clone() : null;
    DockStatus = other.dockStatus_ != null ? other.DockStatus.Clone() : null;
    DfuInfo = other.dfuInfo_ != null ? other.DfuInfo.Clone() : null;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DfuStatus Clone() {
    return new DfuStatus(this);
  }

  /// <summary>Field number for the "controllerStatus" field.</summary>
  public const int ControllerStatusFieldNumber = 1;
  /// <summary>
  /// The eight FwStatus fields, numbered 1 to 8, share a type but are independent; null means this
  /// message carries no status for that part.
  /// </summary>
  private global::FwStatus controllerStatus_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwStatus ControllerStatus {
    get { return controllerStatus_; }
    set {
      controllerStatus_ = value;
    }
  }

  /// <summary>Field number for the "monitorStatus" field.</summary>
  public const int MonitorStatusFieldNumber = 2;
  private global::FwStatus monitorStatus_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwStatus MonitorStatus {
    get { return monitorStatus_; }
    set {
      monitorStatus_ = value;
    }
  }

  /// <summary>Field number for the "uiLoaderStatus" field.</summary>
  public const int UiLoaderStatusFieldNumber = 3;
  private global::FwStatus uiLoaderStatus_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwStatus UiLoaderStatus {
    get { return uiLoaderStatus_; }
    set {
      uiLoaderStatus_ = value;
    }
  }

  /// <summary>Field number for the "uiAppStatus" field.</summary>
  public const int UiAppStatusFieldNumber = 4;
  private global::FwStatus uiAppStatus_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwStatus UiAppStatus {
    get { return uiAppStatus_; }
    set {
      uiAppStatus_ = value;
    }
  }

  /// <summary>Field number for the "rbleStatus" field.</summary>
  public const int RbleStatusFieldNumber = 5;
  private global::FwStatus rbleStatus_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwStatus RbleStatus {
    get { return rbleStatus_; }
    set {
      rbleStatus_ = value;
    }
  }

  /// <summary>Field number for the "mbleStatus" field.</summary>
  public const int MbleStatusFieldNumber = 6;
  private global::FwStatus mbleStatus_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwStatus MbleStatus {
    get { return mbleStatus_; }
    set {
      mbleStatus_ = value;
    }
  }

  /// <summary>Field number for the "gsmStatus" field.</summary>
  public const int GsmStatusFieldNumber = 7;
  private global::FwStatus gsmStatus_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwStatus GsmStatus {
    get { return gsmStatus_; }
    set {
      gsmStatus_ = value;
    }
  }

  /// <summary>Field number for the "dockStatus" field.</summary>
  public const int DockStatusFieldNumber = 8;
  private global::FwStatus dockStatus_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::FwStatus DockStatus {
    get { return dockStatus_; }
    set {
      dockStatus_ = value;
    }
  }

  /// <summary>Field number for the "dfuInfo" field.</summary>
  public const int DfuInfoFieldNumber = 9;
  /// <summary>
  /// Field 9 holds the overall DfuInfo and, like fields 1 to 8, keeps a one-byte tag because its
  /// number is below 16.
  /// </summary>
  private global::DfuInfo dfuInfo_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::DfuInfo DfuInfo {
    get { return dfuInfo_; }
    set {
      dfuInfo_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as DfuStatus);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(DfuStatus other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Two statuses are equal only if every part present in one is present in the other with equal
    // content, and both are absent for every other part.
    if (!object.Equals(ControllerStatus, other.ControllerStatus)) return false;
    if (!object.Equals(MonitorStatus, other.MonitorStatus)) return false;
    if (!object.Equals(UiLoaderStatus, other.UiLoaderStatus)) return false;
    if (!object.Equals(UiAppStatus, other.UiAppStatus)) return false;
    if (!object.Equals(RbleStatus, other.RbleStatus)) return false;
    if (!object.Equals(MbleStatus, other.MbleStatus)) return false;
    if (!object.Equals(GsmStatus, other.GsmStatus)) return false;
    if (!object.Equals(DockStatus, other.DockStatus)) return false;
    if (!object.Equals(DfuInfo, other.DfuInfo)) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    // Each present part's hash comes from FwStatus.GetHashCode, which hashes its own sub-messages,
    // so hashing walks the whole tree.
    int hash = 1;
    if (controllerStatus_ != null) hash ^= ControllerStatus.GetHashCode();
    if (monitorStatus_ != null) hash ^= MonitorStatus.GetHashCode();
    if (uiLoaderStatus_ != null) hash ^= UiLoaderStatus.GetHashCode();
    if (uiAppStatus_ != null) hash ^= UiAppStatus.GetHashCode();
    if (rbleStatus_ != null) hash ^= RbleStatus.GetHashCode();
    if (mbleStatus_ != null) hash ^= MbleStatus.GetHashCode();
    if (gsmStatus_ != null) hash ^= GsmStatus.GetHashCode();
    if (dockStatus_ != null) hash ^= DockStatus.GetHashCode();
    if (dfuInfo_ != null) hash ^= DfuInfo.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    // Field n of a length-delimited message uses tag (n << 3) | 2, so 10 through 66 are fields 1
    // to 8, and 42, 50, 58 and 66 are fields 5 to 8.
    if (controllerStatus_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(ControllerStatus);
    }
    if (monitorStatus_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(MonitorStatus);
    }
    if (uiLoaderStatus_ != null) {
      output.WriteRawTag(26);
      output.WriteMessage(UiLoaderStatus);
    }
    if (uiAppStatus_ != null) {
      output.WriteRawTag(34);
      output.WriteMessage(UiAppStatus);
    }
    if (rbleStatus_ != null) {
      output.WriteRawTag(42);
      output.WriteMessage(RbleStatus);
    }
    if (mbleStatus_ != null) {
      output.WriteRawTag(50);
      output.WriteMessage(MbleStatus);
    }
    if (gsmStatus_ != null) {
      output.WriteRawTag(58);
      output.WriteMessage(GsmStatus);
    }
    if (dockStatus_ != null) {
      output.WriteRawTag(66);
      output.WriteMessage(DockStatus);
    }
    if (dfuInfo_ != null) {
      // 74 = (9 << 3) | 2 for the DfuInfo field.
      output.WriteRawTag(74);
      output.WriteMessage(DfuInfo);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    // Same rule as FwStatus; a DfuStatus holding only an empty DfuInfo comes to 1 + 1 + 0 = 2
    // bytes.
    int size = 0;
    if (controllerStatus_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ControllerStatus);
    }
    if (monitorStatus_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(MonitorStatus);
    }
    if (uiLoaderStatus_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(UiLoaderStatus);
    }
    if (uiAppStatus_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(UiAppStatus);
    }
    if (rbleStatus_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(RbleStatus);
    }
    if (mbleStatus_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(MbleStatus);
    }
    if (gsmStatus_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(GsmStatus);
    }
    if (dockStatus_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DockStatus);
    }
    if (dfuInfo_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DfuInfo);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(DfuStatus other) {
    if (other == null) {
      return;
    }
    // Merging recurses through FwStatus.MergeFrom into FwInfo and FwTransferStatus, so an incoming
    // status that carries only some parts leaves the other parts here intact.
    if (other.controllerStatus_ != null) {
      if (controllerStatus_ == null) {
        controllerStatus_ = new global::FwStatus();
      }
      ControllerStatus.MergeFrom(other.ControllerStatus);
    }
    if (other.monitorStatus_ != null) {
      if (monitorStatus_ == null) {
        monitorStatus_ = new global::FwStatus();
      }
      MonitorStatus.MergeFrom(other.MonitorStatus);
    }
    if (other.uiLoaderStatus_ != null) {
      if (uiLoaderStatus_ == null) {
        uiLoaderStatus_ = new global::FwStatus();
      }
      UiLoaderStatus.MergeFrom(other.UiLoaderStatus);
    }
    if (other.uiAppStatus_ != null) {
      if (uiAppStatus_ == null) {
        uiAppStatus_ = new global::FwStatus();
      }
      UiAppStatus.MergeFrom(other.UiAppStatus);
    }
    if (other.rbleStatus_ != null) {
      if (rbleStatus_ == null) {
        rbleStatus_ = new global::FwStatus();
      }
      RbleStatus.MergeFrom(other.RbleStatus);
    }
    if (other.mbleStatus_ != null) {
      if (mbleStatus_ == null) {
        mbleStatus_ = new global::FwStatus();
      }
      MbleStatus.MergeFrom(other.MbleStatus);
    }
    if (other.gsmStatus_ != null) {
      if (gsmStatus_ == null) {
        gsmStatus_ = new global::FwStatus();
      }
      GsmStatus.MergeFrom(other.GsmStatus);
    }
    if (other.dockStatus_ != null) {
      if (dockStatus_ == null) {
        dockStatus_ = new global::FwStatus();
      }
      DockStatus.MergeFrom(other.DockStatus);
    }
    // DfuInfo.MergeFrom skips default values, so a merged DfuInfo whose DfuState is DfuInit leaves
    // the current state in place.
    if (other.dfuInfo_ != null) {
      if (dfuInfo_ == null) {
        dfuInfo_ = new global::DfuInfo();
      }
      DfuInfo.MergeFrom(other.DfuInfo);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // The loop ends when ReadTag returns 0, at the end of the input or of the enclosing length
    // limit.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Unknown tags are skipped and not kept, so they do not survive a round trip.
          input.SkipLastField();
          break;
        case 10: {
          if (controllerStatus_ == null) {
            controllerStatus_ = new global::FwStatus();
          }
          // The nested FwStatus runs its own tag loop, which stops at its length limit and returns
          // control to this loop.
          input.ReadMessage(controllerStatus_);
          break;
        }
        case 18: {
          if (monitorStatus_ == null) {
            monitorStatus_ = new global::FwStatus();
          }
          input.ReadMessage(monitorStatus_);
          break;
        }
        case 26: {
          if (uiLoaderStatus_ == null) {
            uiLoaderStatus_ = new global::FwStatus();
          }
          input.ReadMessage(uiLoaderStatus_);
          break;
        }
        case 34: {
          if (uiAppStatus_ == null) {
            uiAppStatus_ = new global::FwStatus();
          }
          input.ReadMessage(uiAppStatus_);
          break;
        }
        case 42: {
          if (rbleStatus_ == null) {
            rbleStatus_ = new global::FwStatus();
          }
          input.ReadMessage(rbleStatus_);
          break;
        }
        case 50: {
          if (mbleStatus_ == null) {
            mbleStatus_ = new global::FwStatus();
          }
          input.ReadMessage(mbleStatus_);
          break;
        }
        case 58: {
          if (gsmStatus_ == null) {
            gsmStatus_ = new global::FwStatus();
          }
          input.ReadMessage(gsmStatus_);
          break;
        }
        case 66: {
          if (dockStatus_ == null) {
            dockStatus_ = new global::FwStatus();
          }
          input.ReadMessage(dockStatus_);
          break;
        }
        // 74 is field 9, the DfuInfo, length-delimited.
        case 74: {
          if (dfuInfo_ == null) {
            dfuInfo_ = new global::DfuInfo();
          }
          // Repeated DfuInfo fields merge, so default values in a later copy do not override
          // earlier non-default ones.
          input.ReadMessage(dfuInfo_);
          break;
        }
      }
    }
  }
}

#endregion


#endregion Designer generated code
