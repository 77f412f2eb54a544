/*
 * Maps each GuidedTourValidation value to one validation object, keeping two dictionaries built
 * once in the constructor: one for model events and one for user events.
 * RunValidationForEndingStep picks the dictionary that matches the runtime type of the event it
 * receives. It assigns the parameters to the stored validation instance and returns that
 * validation's result. These instances are reused by every later call for the same validation
 * value.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.GuidedTourFramework.Validations;
using System.Collections.Generic;

namespace ServiceStudio.GuidedTourFramework.Actions;

/// <inheritdoc cref="BridaNia.GuidedTour.Framework.Validation.IGuidedTourValidationsManager"/>
public class GuidedTourValidationsManager : IGuidedTourValidationsManager
{
  /// <summary>
  /// Validations that inspect model events, such as a widget being instantiated or a screen being
  /// created.
  /// </summary>
  private readonly IDictionary<GuidedTourValidation, IGuidedTourEventValidation<IGuidedTourModelEvent>> innerModelEventValidations;
  /// <summary>
  /// Validations that inspect user events, such as clicks, drags, dialogs and UI element values.
  /// </summary>
  private readonly IDictionary<GuidedTourValidation, IGuidedTourEventValidation<IGuidedTourUserEvent>> innerUserEventValidations;


  /// <summary>
  ///   Constructor that initializes the list of valid validations
  /// </summary>
  public GuidedTourValidationsManager()
  {
    innerModelEventValidations = new Dictionary<GuidedTourValidation, IGuidedTourEventValidation<IGuidedTourModelEvent>>
    {
      { GuidedTourValidation.AcceleratorInstantiated, new AcceleratorInstantiated() },
      { GuidedTourValidation.WidgetInstantiated, new WidgetInstantiated() },
      { GuidedTourValidation.ServerOperationReachedState, new ServerOperationReachedState() },
      { GuidedTourValidation.ScreenCreated, new ScreenCreated() },
    };

    innerUserEventValidations = new Dictionary<GuidedTourValidation, IGuidedTourEventValidation<IGuidedTourUserEvent>>
    {
      { GuidedTourValidation.ElementClicked, new ElementClicked() },
      { GuidedTourValidation.DialogIsOpened, new DialogOpened() },
      { GuidedTourValidation.ElementDragged, new ElementDragged() },
      { GuidedTourValidation.UIElementNotEmpty, new UIElementNotEmpty() },
      { GuidedTourValidation.UIElementHasExpectedValue, new UIElementHasExpectedValue() },
      { GuidedTourValidation.ExpressionContextMenuOpened, new ExpressionContextMenuOpened() },
      { GuidedTourValidation.WidgetContextMenuOpened, new WidgetContextMenuOpened() },
    };
  }

  /// <summary>
  /// Validates if the action has completed when on an ending step
  /// </summary>
  /// <param name="innerValidation">Validation to perform</param>
  /// <param name="parameters">Optional parameters of the validation</param>
  /// <param name="guidedTourEvent">Event to validate</param>
  public bool RunValidationForEndingStep(GuidedTourValidation innerValidation, object parameters, IGuidedTourEvent guidedTourEvent)
  {
    // The user-event branch is tried first. If the validation is not registered as a user
    // validation, an event that also implements IGuidedTourModelEvent can still match the model
    // branch below.
    if (guidedTourEvent is IGuidedTourUserEvent guidedTourUserEvent &&
        innerUserEventValidations.TryGetValue(innerValidation, out var userValidation))
    {
      // The instance is shared across calls, so the parameters are set on each call. A null value
      // is assigned as is.
      userValidation.ValidationParameters = parameters;
      return userValidation.Validate(guidedTourUserEvent);
    }
    else if (guidedTourEvent is IGuidedTourModelEvent guidedTourModelEvent &&
             innerModelEventValidations.TryGetValue(innerValidation, out var modelValidation))
    {
      modelValidation.ValidationParameters = parameters;
      return modelValidation.Validate(guidedTourModelEvent);
    }

    // Reached when the event type and the validation do not match, for example ElementClicked
    // paired with a model event.
    return false;
  }
}
