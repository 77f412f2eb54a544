/*
 * Holds one CSS property as a passive data object: name and value, a selector list, a stylesheet
 * key, two integers named Index and Order, a source and a specificity kept as text. Each value
 * sits in a private field behind a virtual property that only stores and returns it, with no
 * checks or change notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.View;

namespace ServiceStudio.View {
public class CSSPropertyVO {
private string _Name;

private string _Value;

private IList<string> _Selectors;

private string _StyleSheetKey;

private int _Index;

private int _Order;

private PropertySourceLegacy _Source;

private string _Specificity;

/// <summary>
/// Protected, so only derived types can construct it; until set, the strings and the selector list
/// are null and both integers are zero.
/// </summary>
protected CSSPropertyVO () : 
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

public virtual string Value {
    get {
        return _Value;
    }
    set {
        _Value = value;
    }
}

public virtual IList<string> Selectors {
    get {
        return _Selectors;
    }
    set {
        _Selectors = value;
    }
}

public virtual string StyleSheetKey {
    get {
        return _StyleSheetKey;
    }
    set {
        _StyleSheetKey = value;
    }
}

public virtual int Index {
    get {
        return _Index;
    }
    set {
        _Index = value;
    }
}

public virtual int Order {
    get {
        return _Order;
    }
    set {
        _Order = value;
    }
}

public virtual PropertySourceLegacy Source {
    get {
        return _Source;
    }
    set {
        _Source = value;
    }
}

public virtual string Specificity {
    get {
        return _Specificity;
    }
    set {
        _Specificity = value;
    }
}

}
}
