/*
 * Holds a list of TemplateNodeVO entries and an IsApplicationTemplate flag, both plain stored
 * values; the protected constructor limits creation to derived types.
 */
using System.Collections;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.View;

namespace ServiceStudio.View {
public class TemplatesVO {
private bool _IsApplicationTemplate;

private IList<TemplateNodeVO> _Templates;

protected TemplatesVO () : 
		base() {
}

public virtual bool IsApplicationTemplate {
    get {
        return _IsApplicationTemplate;
    }
    set {
        _IsApplicationTemplate = value;
    }
}

public virtual IList<TemplateNodeVO> Templates {
    get {
        return _Templates;
    }
    set {
        _Templates = value;
    }
}

}
}
