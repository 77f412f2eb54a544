/*
 * Exposes an OnActivityStart flow through the BridaNia logic callback interface and reports its
 * process callback kind. Reads go through wrappers over the flow's own collections, creation calls
 * are forwarded to the model factory or to variable constructors, and visitors are dispatched to
 * the overloads for this exact type.
 */
namespace ServiceStudio.Model
{
  using ServiceStudio.Common;
  using ServiceStudio.Model.API;
  using ServiceStudio.Model.API.V1;
  using ServiceStudio.Model.Interfaces;
  using ServiceStudio.Scope;
  using ServiceStudio.Undo;
  using ServiceStudio.UserSettings;
  using System.Collections;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Diagnostics.CodeAnalysis;
  using System.IO;
  using System.Linq;
  using System.Runtime.CompilerServices;

  public static partial class Flows
  {
    public sealed partial class OnActivityStart : AbstractProcessCallback, BridaNia.Model.Logic.ICallback
    {
      #region Logic Metadata API

      /// <summary>
      /// A new wrapper is built on each read; the lambda reads LocalVariables only when the wrapper
      /// uses it, and c =&gt; c passes each variable through unchanged.
      /// </summary>
      BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.Logic.ICallback.LocalVariables
      {
        get
        {
          return new SequenceOfModelObjects<BridaNia.Model.ILocalVariable, Variables.LocalVariable>(() => LocalVariables, c => c);
        }
      }

      BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.ICallback.Metadata
      {
        get
        {
          return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
        }
      }

      /// <summary>
      /// Nodes that do not implement IActionNode are filtered out rather than causing an error.
      /// </summary>
      IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.Logic.ICallback.Nodes
      {
        get
        {
          return Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
        }
      }

      IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.ICallback.TextResources
      {
        get
        {
          // When TextResources is null, an empty sequence is returned instead of null.
          return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
        }
      }

      BridaNia.Model.ILocalVariable BridaNia.Model.Logic.ICallback.CreateLocalVariable(string name, BridaNia.Model.IKey key)
      {
        return new Variables.LocalVariable(this, ToObjectKey(key), name);
      }

      T BridaNia.Model.Logic.ICallback.CreateMetadata<T>(string name, string managedBy)
      {
        // Metadata is created with a null key, unlike variables and nodes, whose keys are
        // converted from the caller's key.
        return ModelFactory.Create<T>(this, null, name, managedBy);
      }

      T BridaNia.Model.Logic.ICallback.CreateNode<T>(string name, BridaNia.Model.IKey key)
      {
        // Every node created here is placed at its default position before it is returned.
        return ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
      }

      void BridaNia.Model.Logic.ICallback.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
      {
        // Converts the culture enumeration to a CultureInfo before calling the flow's own
        // translation method.
        CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
      }

      void BridaNia.Model.Logic.ICallback.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
      {
        CreateOrUpdateTranslationBehavior(id, behavior);
      }

      #endregion

      public override void CreateStandardNodes()
      {
        // Standard nodes for this callback are the ones built by CreateStandardNodesWithException.
        CreateStandardNodesWithException();
      }

      public override sealed AbstractProcessCallbackKind AbstractProcessCallbackKind
      {
        get
        {
          return AbstractProcessCallbackKind<Flows.OnActivityStart.Kind>.Instance;
        }
      }

      /// <summary>
      /// Double dispatch: the visitor's overload for OnActivityStart is chosen at compile time
      /// here.
      /// </summary>
      [DebuggerNonUserCode]
      public override sealed void Accept(Visitor visitor) => visitor.Visit(this);

      [DebuggerNonUserCode]
      protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

      [DebuggerNonUserCode]
      protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);
    }
  }
}
