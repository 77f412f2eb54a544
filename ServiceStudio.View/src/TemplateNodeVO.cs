/*
 * Describes one template entry through name, description, tooltip, image and key strings, mobile
 * and extension flags, an application kind and a callback. It derives from AbstractViewObject; the
 * data properties are virtual and only store values, while OnSelected is a plain auto-property.
 */
using BridaNia.MetaModel.Enumerations;
using System;
using BridaNia.ObjectKeys;
using ServiceStudio.View;

namespace ServiceStudio.View {
public class TemplateNodeVO: AbstractViewObject {
private string _Name;

private string _Description;

private string _Tooltip;

private string _Image;

private string _Key;

private bool _IsMobile;

private bool _IsExtension;

private SegmentationKind _ApplicationKind;

protected TemplateNodeVO () : 
		base() {
}

public virtual string Name {
    get {
        return _Name;
    }
    set {
        _Name = value;
    }
}

public virtual string Description {
    get {
        return _Description;
    }
    set {
        _Description = value;
    }
}

public virtual string Tooltip {
    get {
        return _Tooltip;
    }
    set {
        _Tooltip = value;
    }
}

public virtual string Image {
    get {
        return _Image;
    }
    set {
        _Image = value;
    }
}

public virtual string Key {
    get {
        return _Key;
    }
    set {
        _Key = value;
    }
}

public virtual bool IsMobile {
    get {
        return _IsMobile;
    }
    set {
        _IsMobile = value;
    }
}

public virtual bool IsExtension {
    get {
        return _IsExtension;
    }
    set {
        _IsExtension = value;
    }
}

public virtual SegmentationKind ApplicationKind {
    get {
        return _ApplicationKind;
    }
    set {
        _ApplicationKind = value;
    }
}

/// <summary>
/// Null until assigned, so code invoking it must check first; unlike the other properties it is not
/// virtual.
/// </summary>
public Action OnSelected { get; set; }

}
}
