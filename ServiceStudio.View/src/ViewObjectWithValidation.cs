/*
 * Adds an error state and an error message to AbstractViewObject; both are stored independently,
 * so nothing here keeps the message consistent with the state.
 */
using ServiceStudio.View;

namespace ServiceStudio.View
{
public abstract class ViewObjectWithValidation: AbstractViewObject {
private ErrorState _ErrorState;

private string _ErrorMessage;

protected ViewObjectWithValidation () : 
		base() {
}

public virtual ErrorState ErrorState {
    get {
        return _ErrorState;
    }
    set {
        _ErrorState = value;
    }
}

public virtual string ErrorMessage {
    get {
        return _ErrorMessage;
    }
    set {
        _ErrorMessage = value;
    }
}

}
}
