/*
 * Holds one list message, with an icon, header, detail, bold flag and tooltips that are fixed at
 * construction, and selection, alternate, dimmed and visible flags that the list can change. The
 * untyped Message has no equality override of its own. The generic Message<ExtraInfoType> adds a
 * payload, and equality and hashing are based on that payload. DateTime, InUse, MsgType and the
 * link properties are plain values with no change notification, so the view does not learn of
 * later changes to them.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;
using System;
using System.Linq.Expressions;
using BridaNia.RuntimeCommon;
using DateTime = System.DateTime;
using ServiceStudio.View;

namespace ServiceStudio.View {
/// <summary>
/// List message; only the selection and display flags raise change notification.
/// </summary>
public class Message: BindableObject, IExtendedListBoxItem {
private string _Header;

private string _Detail;

private string _ToolTip;

private bool _IsBold;

private bool _HasSuggestions;

private bool _HasHelp;

private string _SuggestionToolTip;

private string _HelpToolTip;

private bool _IsSelected;

private bool _IsAlternate;

private bool _IsDimmed;

private bool _IsVisible;

private string _DateTime;

private bool _InUse;

/// <summary>
/// Icon can be replaced after construction, and ToString reads it on every call.
/// </summary>
public Icon Icon { get; set; }

/// <summary>
/// The optional arguments default to no suggestions, no help and empty tooltip strings, so callers
/// that only show text can omit them.
/// </summary>
public Message (Icon icon, string header, string detail, string toolTip, bool isBold, bool isDimmed, bool hasSuggestions = false, bool hasHelp = false, string suggestionToolTip = "", string helpToolTip = "") : 
		base() {
        this.Icon = icon;
        this._Header = header;
        this._Detail = detail;
        this._ToolTip = toolTip;
        this._IsBold = isBold;
        this._IsDimmed = isDimmed;
        // Messages start visible.
        this._IsVisible = true;
        this._HasSuggestions = hasSuggestions;
        this._HasHelp = hasHelp;
        this._SuggestionToolTip = suggestionToolTip;
        this._HelpToolTip = helpToolTip;
}

public string Header {
    get {
        return _Header;
    }
}

public string Detail {
    get {
        return _Detail;
    }
}

public string ToolTip {
    get {
        return _ToolTip;
    }
}

public bool IsBold {
    get {
        return _IsBold;
    }
}

/// <summary>
/// This is preformatted text rather than a System.DateTime. The constructor never sets it, so it
/// stays null until a caller assigns it.
/// </summary>
public string DateTime {
    get {
        return _DateTime;
    }
    set {
        _DateTime = value;
    }
}

public bool InUse {
    get {
        return _InUse;
    }
    set {
        _InUse = value;
    }
}

public override string ToString () {
    // Throws when Icon is null.
    return this.Icon.ToString() + "|" + this._Header + "|" + this._Detail;
}

public bool IsSelected {
    get {
        return _IsSelected;
    }
    set {
        // Notifies only on a real change, so setting the same value does not refresh the view.
        if (_IsSelected != value) {
            _IsSelected = value;
            Notify(this, (message) => message.IsSelected);
        }
    }
}

/// <summary>
/// Like IsSelected, these three setters raise Notify only when the value actually changes.
/// </summary>
public bool IsAlternate {
    get {
        return _IsAlternate;
    }
    set {
        if (_IsAlternate != value) {
            _IsAlternate = value;
            Notify(this, (message) => message.IsAlternate);
        }
    }
}

public bool IsDimmed {
    get {
        return _IsDimmed;
    }
    set {
        if (_IsDimmed != value) {
            _IsDimmed = value;
            Notify(this, (message) => message.IsDimmed);
        }
    }
}

public bool IsVisible {
    get {
        return _IsVisible;
    }
    set {
        if (_IsVisible != value) {
            _IsVisible = value;
            Notify(this, (message) => message.IsVisible);
        }
    }
}

public bool HasSuggestions {
    get {
        return _HasSuggestions;
    }
}

public bool HasHelp {
    get {
        return _HasHelp;
    }
}

public string SuggestionToolTip {
    get {
        return _SuggestionToolTip;
    }
}

public string HelpToolTip {
    get {
        return _HelpToolTip;
    }
}

/// <summary>
/// The link properties are never set here, so they stay null or default until a caller fills them
/// in.
/// </summary>
public string TextUsedWithLink { get; set; }

public string LinkText { get; set; }

public Uri LinkUri { get; set; }

public DataGridViewCellLinkPosition LinkPosition { get; set; }

}

#region Typed version of Message

/// <summary>
/// Typed version of Message.
/// Holds an extra information.
/// </summary>
public class Message<ExtraInfoType> : Message
{
    #region Fields

    /// <summary>
    /// Equals and GetHashCode are based on this payload; only UpdateExtraInfo can replace it after
    /// construction.
    /// </summary>
    private ExtraInfoType extraInfo;

    #endregion

    #region Constructors and Overloads

    public Message(Icon icon, string header, string detail, string toolTip, bool isBold, bool isDimmed, ExtraInfoType extraInfo, bool hasSuggestions = false, bool hasHelp = false, string suggestionToolTip = "", string helpToolTip = "")
        :base (icon, header, detail, toolTip, isBold, isDimmed, hasSuggestions, hasHelp, suggestionToolTip, helpToolTip)
    {
        this.extraInfo = extraInfo;
    }
    #endregion

    #region Object overrides

    public override bool Equals(object obj)
    {
        // Runtime types must match exactly. A Message<int> never equals a Message<string>, and a
        // subclass instance never equals this type.
        if (obj == null ||
            this.GetType() != obj.GetType())
        {
            return false;
        }

        Message<ExtraInfoType> cast = (Message<ExtraInfoType>)obj;
        // When both payloads are non-null, only the payloads are compared. For example, two
        // messages with payload 5 and different headers are equal. If either payload is null, the
        // result is left to base.Equals.
        return this.extraInfo == null || cast.extraInfo == null ? base.Equals(obj) : extraInfo.Equals(cast.extraInfo);
    }

    public override int GetHashCode()
    {
        // Messages without extra info fall back to the per instance hash.
        return this.extraInfo == null ? base.GetHashCode() : this.extraInfo.SafeGetHashCode();
    }
    #endregion

    #region Public properties

    /// <summary>
    /// Only a getter is exposed, so the payload that equality depends on cannot be swapped without
    /// the check in UpdateExtraInfo.
    /// </summary>
    public ExtraInfoType ExtraInfo
    {
        get { return extraInfo; }
    }

    #endregion

    /// <summary>
    /// MsgType is not used by Equals or GetHashCode, so changing it does not affect lookups in sets
    /// or dictionaries.
    /// </summary>
    public MessageType MsgType { get; set; }

    #region Public methods

    /// <summary>
    /// Update's the extra information
    /// </summary>
    /// <param name="newExtraInfo">new extra info.</param>
    public void UpdateExtraInfo(ExtraInfoType newExtraInfo)
    {
        // A replacement must equal the current extra info, which keeps equality stable.
        newExtraInfo.MustBeEqualTo(extraInfo);
        this.extraInfo = newExtraInfo;
    }
    #endregion
}

#endregion
}
