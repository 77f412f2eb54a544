/*
 * Holds five text values (header, subheader, icon, email and support case link branding) and six
 * boolean flags as a passive data object. Each sits in a private field behind a virtual property
 * that only stores and returns it.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.View;

namespace ServiceStudio.View {
public class SubmitFeedbackVO {
private string _header;

private string _subheader;

private bool _showDetails;

private string _icon;

/// <summary>
/// Stored exactly as set; no format check happens here.
/// </summary>
private string _email;

private string _supportCaseLinkBranding;

private bool _acceptedAutomaticExperience;

/// <summary>
/// isError and isIssueReport are independent fields; nothing here stops both being true at once.
/// </summary>
private bool _isError;

private bool _isIssueReport;

private bool _isOMLAttachable;

private bool _isScreenshotAttachable;

/// <summary>
/// Protected, so only derived types construct it; the strings start null and all six flags false.
/// </summary>
protected SubmitFeedbackVO () : 
		base() {
}

public virtual string header {
    get {
        return _header;
    }
    set {
        _header = value;
    }
}

public virtual string subheader {
    get {
        return _subheader;
    }
    set {
        _subheader = value;
    }
}

public virtual bool showDetails {
    get {
        return _showDetails;
    }
    set {
        _showDetails = value;
    }
}

public virtual string icon {
    get {
        return _icon;
    }
    set {
        _icon = value;
    }
}

public virtual string email {
    get {
        return _email;
    }
    set {
        _email = value;
    }
}

public virtual string supportCaseLinkBranding {
    get {
        return _supportCaseLinkBranding;
    }
    set {
        _supportCaseLinkBranding = value;
    }
}

public virtual bool acceptedAutomaticExperience {
    get {
        return _acceptedAutomaticExperience;
    }
    set {
        _acceptedAutomaticExperience = value;
    }
}

public virtual bool isError {
    get {
        return _isError;
    }
    set {
        _isError = value;
    }
}

public virtual bool isIssueReport {
    get {
        return _isIssueReport;
    }
    set {
        _isIssueReport = value;
    }
}

public virtual bool isOMLAttachable {
    get {
        return _isOMLAttachable;
    }
    set {
        _isOMLAttachable = value;
    }
}

public virtual bool isScreenshotAttachable {
    get {
        return _isScreenshotAttachable;
    }
    set {
        _isScreenshotAttachable = value;
    }
}

}
}
