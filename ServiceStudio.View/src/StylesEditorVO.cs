/*
 * Holds, as a passive data object, two lists of CSSPropertyVO items (all and defined), the style
 * classes and whether they are an expression, flags for which parts to show and for read-only mode
 * with its reason, several suggestion and class lists, an alignment target property, a selection
 * counter and two feature flags. Each value sits in a private field behind a virtual property
 * whose setter only stores it, with no checks, copying or change notification.
 */
using System.Collections;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.View;

namespace ServiceStudio.View {
public class StylesEditorVO {
private IList<CSSPropertyVO> _AllStyleProperties;

/// <summary>
/// Nothing here keeps DefinedStyleProperties related to AllStyleProperties; each list is whatever
/// reference the caller sets.
/// </summary>
private IList<CSSPropertyVO> _DefinedStyleProperties;

private IList<string> _StyleClasses;

private bool _StyleClassesIsExpression;

private bool _ShowStyleClassesInput;

private bool _ShowStyleOverview;

private bool _ShowStylesInspector;

/// <summary>
/// IsReadOnly and ReadOnlyReason are set separately, so a reason can remain while the flag is
/// false.
/// </summary>
private bool _IsReadOnly;

private string _ReadOnlyReason;

private IList<string> _SuggestedColors;

/// <summary>
/// Holds one CSSPropertyVO by reference, or null; nothing checks that it belongs to either list.
/// </summary>
private CSSPropertyVO _AlignmentTargetProperty;

private IList<string> _ExistingClasses;

private IList<string> _MostFrequentStyles;

/// <summary>
/// Only stored here; nothing in this class changes the counter, so whoever sets it decides when it
/// moves.
/// </summary>
private int _SelectionGeneration;

private IList<string> _WidthSuggestions;

private IList<string> _MarginLeftSuggestions;

private bool _HasWritableTheme;

private bool _StylesSuggestionsFeatureEnabled;

/// <summary>
/// Protected, so only derived types construct it; lists start null, flags false and
/// SelectionGeneration zero.
/// </summary>
protected StylesEditorVO () : 
		base() {
}

public virtual IList<CSSPropertyVO> AllStyleProperties {
    get {
        return _AllStyleProperties;
    }
    set {
        _AllStyleProperties = value;
    }
}

public virtual IList<CSSPropertyVO> DefinedStyleProperties {
    get {
        return _DefinedStyleProperties;
    }
    set {
        _DefinedStyleProperties = value;
    }
}

public virtual IList<string> StyleClasses {
    get {
        return _StyleClasses;
    }
    set {
        _StyleClasses = value;
    }
}

public virtual bool StyleClassesIsExpression {
    get {
        return _StyleClassesIsExpression;
    }
    set {
        _StyleClassesIsExpression = value;
    }
}

public virtual bool ShowStyleClassesInput {
    get {
        return _ShowStyleClassesInput;
    }
    set {
        _ShowStyleClassesInput = value;
    }
}

public virtual bool ShowStyleOverview {
    get {
        return _ShowStyleOverview;
    }
    set {
        _ShowStyleOverview = value;
    }
}

public virtual bool ShowStylesInspector {
    get {
        return _ShowStylesInspector;
    }
    set {
        _ShowStylesInspector = value;
    }
}

public virtual bool IsReadOnly {
    get {
        return _IsReadOnly;
    }
    set {
        _IsReadOnly = value;
    }
}

public virtual string ReadOnlyReason {
    get {
        return _ReadOnlyReason;
    }
    set {
        _ReadOnlyReason = value;
    }
}

public virtual IList<string> SuggestedColors {
    get {
        return _SuggestedColors;
    }
    set {
        _SuggestedColors = value;
    }
}

public virtual CSSPropertyVO AlignmentTargetProperty {
    get {
        return _AlignmentTargetProperty;
    }
    set {
        _AlignmentTargetProperty = value;
    }
}

public virtual IList<string> ExistingClasses {
    get {
        return _ExistingClasses;
    }
    set {
        _ExistingClasses = value;
    }
}

public virtual IList<string> MostFrequentStyles {
    get {
        return _MostFrequentStyles;
    }
    set {
        _MostFrequentStyles = value;
    }
}

public virtual int SelectionGeneration {
    get {
        return _SelectionGeneration;
    }
    set {
        _SelectionGeneration = value;
    }
}

public virtual IList<string> WidthSuggestions {
    get {
        return _WidthSuggestions;
    }
    set {
        _WidthSuggestions = value;
    }
}

public virtual IList<string> MarginLeftSuggestions {
    get {
        return _MarginLeftSuggestions;
    }
    set {
        _MarginLeftSuggestions = value;
    }
}

public virtual bool HasWritableTheme {
    get {
        return _HasWritableTheme;
    }
    set {
        _HasWritableTheme = value;
    }
}

public virtual bool StylesSuggestionsFeatureEnabled {
    get {
        return _StylesSuggestionsFeatureEnabled;
    }
    set {
        _StylesSuggestionsFeatureEnabled = value;
    }
}

}
}
