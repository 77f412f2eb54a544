using System;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {

  /// <summary>
  ///  Action class that receives a parent. Useful when you want to to an operation 
  ///  dependent on the parent.
  /// </summary>
  public abstract class ParentDependentAction {

    /// <summary>
    ///  Executes the action given the parent. 
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="child">The child to move</param>
    public virtual void Execute<Type>(IParent<Type> parent, Type child)
      where Type : AbstractObject {
        // Subclasses must override this; the base version always throws, so an action that does
        // not override it fails when run.
        throw new InvalidOperationException();
    }
  }
}
