/*
 * Fetches the rows of a static entity's database table from the server and merges them into the
 * entity's static records, creating new records and updating attribute values. InnerExecute logs
 * in and calls ImportTable to get column names, row values and a list that links identifier values
 * to existing record keys. It then matches rows to records in two passes: first by record key,
 * then by the label column for the rows left over. DoRecord and DoAttribute write each row's
 * values into the matching attribute values, converting the text through
 * TransformTextToSimpleType. They report whether anything visibly changed, so the closing message
 * can count created and updated records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;
using ServiceStudio.ServerCommunications.API;
using Settings = ServiceStudio.UserSettings.Settings;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Presenter.Commands
{
  public sealed partial class ImportStaticRecordsFromDatabase : ServerCommand<ImportStaticRecordsFromDatabase, IEntityEditorCommandTarget>
  {
    /// <summary>
    /// Offered only on static entities.
    /// </summary>
    protected override bool InnerAppliesTo(IEntityEditorCommandTarget target)
    {
      return target.Entity.IsStaticEntity;
    }

    /// <summary>
    /// Runs only when the entity is a concrete Entity, since InnerExecute casts it to one.
    /// </summary>
    protected override bool InnerCanExecute(IEntityEditorCommandTarget target)
    {
      return target.Entity is Entity;
    }

    protected override string GetDisplayName(IEntityEditorCommandTarget target, IPresenter targetPresenter)
    {
      return "Fetch Rows from Integration Studio";
    }

    protected override CommandResult InnerExecute(IEntityEditorCommandTarget target,
      IPresenter targetPresenter)
    {
      // result collects every record that has been matched or created, so the second pass never
      // reuses a record already taken by the first.
      var cols = new Dictionary<int, string>();
      var result = new HashSet<StaticRecord>();

      // If login does not succeed, the command ends without touching the model.
      if (!ServerOperations.Login(targetPresenter.Aggregator(), null))
      {
        return null;
      }
      else
      {
        Entity targetEntity = (Entity)target.Entity;

        AbstractEntityAttribute PK;
        EntityAttribute labelAttr;
        EntityAttribute activeAttr;


        Dictionary<int, string> att;
        List<List<Pair<int, string>>> val;
        List<Triplet<string, string, bool>> exc;


        // As used below, cols maps column index to column name, and val holds one list of (column
        // index, text) pairs per table row. exc links a row's identifier text (First) to an
        // existing record key (Second), with an active flag (Third).
        string importError = targetPresenter.Aggregator.ServerCommunicationsProvider.Concrete().ImportTable(targetEntity.Key.DatabaseValue(), targetEntity.OwnerESpace.Key.DatabaseValue(), out cols, out att, out val, out exc);
        // Any non-empty error text aborts before the model is changed.
        if (!importError.IsEmpty())
        {
          Runtime.Instance.ShowMessage(targetPresenter.Aggregator, MessageDefinition.GetMessage(PresenterMessageId.ImportFromDB_Error, importError));
          return null;
        }
        if (Settings.Instance.DumpImportWSResult)
        {
          DumpWSResult(cols, att, val, exc);
        }

        PK = targetEntity.Identifier;
        labelAttr = null;

        // The label attribute chooses the column used to match leftover rows to existing records.
        // It is the identifier unless that is auto-numbered, and the entity's Label otherwise.
        if (targetEntity.Identifier != null && !(targetEntity.Identifier.GetIsAutoNumber()))
        {
          labelAttr = (EntityAttribute)targetEntity.Identifier;
        }
        else if (targetEntity.Label != null)
        {
          labelAttr = (EntityAttribute)targetEntity.Label;

        }

        activeAttr = (EntityAttribute)targetEntity.IsActive;


        // Single throws unless exactly one column carries the identifier's name.
        int PKCol = cols.Single(oia => oia.Value == PK.Name).Key;

        // 0 is only a placeholder, because ColLabel and ColActive are read only when their
        // attribute is non-null.
        int ColLabel = 0;
        if (labelAttr != null)
        {
          ColLabel = cols.Single(oia => oia.Value == labelAttr.Name).Key;
        }

        int ColActive = 0;
        if (activeAttr != null)
        {
          ColActive = cols.Single(oia => oia.Value == activeAttr.Name).Key;
        }

        if (val.Count > 0)
        {
          // Asks for confirmation only when there are rows and at least one link has both an
          // identifier and a key. Answering No leaves the model unchanged.
          if (exc.Where(oia => !oia.First.IsEmpty() && !oia.Second.IsEmpty()).Any())
          {
            if (Runtime.Instance.ShowMessage(targetPresenter.Aggregator, MessageDefinition.GetMessage(PresenterMessageId.ImportFromDB_RecordsExisting)) == ShowMessageResult.No)
            {
              return null;
            }
          }
        }


        int maxCount = 0;
        int maxUpdate = 0;

        foreach (var oir in exc)
        {
          bool is_new = false;
          BridaNia.ObjectKeys.ObjectKey pk = BridaNia.ObjectKeys.ObjectKey.Parse(oir.Second);
          StaticRecord rec = targetEntity.StaticRecords.SingleOrDefault(oil => oil.Key == pk);
          // Finds the row whose identifier column holds First; SingleOrDefault throws if two rows
          // share that value.
          List<Pair<int, string>> l = val.SingleOrDefault(oih => oih.Any(oii => oii.First == PKCol && oii.Second == oir.First));

          if (l != null)
          {
            // Removing the row here keeps the second loop from importing it again as a new record.
            val.Remove(l);              //remove from list
            if (rec == null)
            {
              // A link whose record no longer exists recreates the record under the same key and
              // counts it as created.
              rec = new StaticRecord(targetEntity, pk, null);
              maxCount++;
              is_new = true;
            }
            result.Add(rec);

            if (activeAttr != null)
            {
              // When the row's active value differs from the link's flag, the record stays in
              // result but its values are not rewritten. For example, a row value "0" reads as
              // false and does not match a Third of true, so the row is skipped.
              if (ImportStaticRecordsFromDatabase.TransformTextToBool(l.Single(oia => oia.First == ColActive).Second) != ((bool)oir.Third))
              {
                continue;
              }
            }

            if (DoRecord(targetPresenter, rec, l, cols) && !is_new)
            {
              maxUpdate++;
            }


          }
        }



        // Every row still in val had no key link.
        foreach (var k in val)
        {
          StaticRecord rec = null;
          bool is_new = false;
          if (labelAttr != null)
          {
            Pair<int, string> PKOld = k.Single(oii => oii.First == ColLabel);
            // Takes the first record not yet in result whose label attribute's value text equals
            // the row value turned into an expression. For example, a Text value abc matches a
            // stored value written as "abc".
            rec = targetEntity.StaticRecords.FirstOrDefault(oik => result.Contains(oik) == false && oik.AttributeValues.Any(oil => ((oil.Attribute.Name == cols[ColLabel]) && ((oil.Value != null) && (oil.Value.GetText() == ImportStaticRecordsFromDatabase.TransformTextToSimpleType(PKOld.Second, oil.Attribute.Type))))));
          }
          if (rec == null)
          {
            rec = new StaticRecord(targetEntity, null);
            maxCount++;
            is_new = true;
          }
          result.Add(rec);
          bool updated = DoRecord(targetPresenter, rec, k, cols);

          // The record name follows the label's display name with " [Draft]" stripped, and a
          // rename alone counts as an update.
          if (targetEntity.Label != null)
          {
            var label = rec.AttributeValues.SingleOrDefault(oim => oim.Attribute == targetEntity.Label);
            if (label != null && label.Value != null)
            {
              string name = rec.Name;
              rec.SetName(label.Value.DisplayName.Replace(" [Draft]", ""));
              if (name != rec.Name)
              {
                updated = true;
              }
            }
          }

          // Created records count only toward maxCount, never toward maxUpdate.
          if (updated && !is_new)
          {
            maxUpdate++;
          }
        }
        Runtime.Instance.ShowMessage(targetPresenter.Aggregator, MessageDefinition.GetMessage(PresenterMessageId.ImportFromDB_Info, maxCount.ToString(), maxUpdate.ToString()));
      }





      return null;
    }


    /// <summary>
    /// The expression text of a database value for an attribute of the given type: a quoted
    /// literal for Text (inner quotes doubled), True/False for Boolean, #value# for dates and
    /// times, and the value itself for every other type.
    /// </summary>
    private static string TransformTextToSimpleType(string inputString, AbstractType type)
    {
      switch (type)
      {
        case BasicTypes.Text:
          // Worked example: say "hi" becomes "say ""hi""" wrapped in quotes, and null becomes a
          // pair of quotes.
          return "\"" + (inputString ?? string.Empty).Replace("\"", "\"\"") + "\"";
        case BasicTypes.Boolean:
          // Boolean text goes through TransformTextToBool, so "1" becomes True.
          return TransformTextToBool(inputString) ? "True" : "False";
        case BasicTypes.Date:
        case BasicTypes.DateTime:
        case BasicTypes.Time:
          return "#" + inputString + "#";
        default:
          return inputString;
      }
    }

    /// <summary>
    /// Maps "0" and "1" directly. Any other text goes to Boolean.Parse, which accepts True or False
    /// in any letter case and throws otherwise.
    /// </summary>
    private static bool TransformTextToBool(string inputString)
    {
      if (inputString == "0")
      {
        return false;
      }
      else
      {
        if (inputString == "1")
        {
          return true;
        }
        else
        {
          return Boolean.Parse(inputString);
        }
      }
    }

    /// <summary>
    /// The att parameter receives the column map (cols in InnerExecute). Columns whose name matches
    /// no attribute of the record are ignored, and the result is true when at least one attribute
    /// value's display text changed.
    /// </summary>
    private static bool DoRecord(IPresenter targetPresenter, StaticRecord rec, List<Pair<int, string>> l, Dictionary<int, string> att)
    {
      bool result = false;

      foreach (var oia in l)
      {
        string key = att[oia.First];
        StaticRecordAttributeValue val = rec.AttributeValues.SingleOrDefault(oim => oim.Attribute.Name == key);
        if (val != null)
        {
          if (DoAttribute(targetPresenter, val, oia.Second))
          {
            result = true;
          }
        }
      }
      return result;
    }

    private static bool DoAttribute(IPresenter targetPresenter, StaticRecordAttributeValue recVal, string Str)
    {
      // Values with no attribute, and auto-number identifiers, are never written and report false.
      EntityAttribute att = StaticRecordAttributeValue.AttributePropertyDescriptor.GetValue(recVal);
      if (att == null)
      {
        return false;
      }
      if ((att.IsIdentifierAttribute) && (att.GetIsAutoNumber()))
      {
        return false;
      }

      string oldValue;
      if (recVal.Value != null)
      {
        oldValue = recVal.Value.DisplayName;
      }
      else
      {
        oldValue = string.Empty;
      }

      // The value is assigned as expression text. A change is detected by comparing display names
      // before and after, with null treated as empty, so rewriting the same value yields false.
      AbstractStaticRecordAttributeValue.ValuePropertyDescriptor.SetValue(recVal, ImportStaticRecordsFromDatabase.TransformTextToSimpleType(Str, att.Type));


      return oldValue != (recVal.Value == null ? string.Empty : recVal.Value.DisplayName);
    }

    private static void DumpWSResult(Dictionary<int, string> cols, Dictionary<int, string> att, List<List<Pair<int, string>>> val, List<Triplet<string, string, bool>> exc)
    {
      // A StreamWriter opened on a path overwrites any existing file. It writes four sections in
      // order: columns, attributes, one block per row, and the links.
      StreamWriter out1 = new StreamWriter(Settings.Instance.DumpImportWSResultFile);
      out1.WriteLine("Columns:");
      foreach (var k in cols)
      {
        out1.WriteLine(k.Key.ToString() + ": " + k.Value);
      }

      out1.WriteLine("");
      out1.WriteLine("Attributes:");
      foreach (var k in att)
      {
        out1.WriteLine(k.Key.ToString() + ": " + k.Value);
      }
      out1.WriteLine("");
      out1.WriteLine("Values:");
      foreach (var k in val)
      {
        out1.WriteLine("List (DB):");
        foreach (Pair<int, string> p in k)
        {
          out1.WriteLine(p.First.ToString() + ": " + p.Second);
        }
        out1.WriteLine("/end List");
      }
      out1.WriteLine("");
      out1.WriteLine("Updated:");
      foreach (var k in exc)
      {
        // Each link is written as identifier text, record key and active flag.
        out1.WriteLine(k.First + ": " + k.Second + ": " + k.Third.ToString());
      }
      out1.WriteLine("");

      out1.Close();
    }


  }
}
