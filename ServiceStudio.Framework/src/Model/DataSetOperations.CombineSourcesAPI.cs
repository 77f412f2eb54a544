/*
 * Exposes a combine-sources operation through the aggregate model API by mapping each interface
 * member onto the model's own collections and constructors. Children created through it (sources,
 * calculated attributes, filters, joins, sorts) get this operation as their parent. Collections
 * are wrapped or filtered on each read rather than copied into new lists. It also reports which
 * preview attributes and fields the combined result makes available, drawn from its sources and
 * then its calculated attributes.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Model.PropertyDescriptors;

    public static partial class DataSetOperations
    {
        /// <summary>
        /// Combines multiple data sources with calculated attributes, filters, joins and sorts
        /// </summary>
        public sealed partial class CombineSources : AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation, BridaNia.Model.Logic.Aggregates.Full.IOperation
        {
			///BridaNia.Model.API methods wrappers
			BridaNia.Model.Logic.Aggregates.Full.IAliasedSource BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.CreateSource(BridaNia.Model.Logic.Aggregates.IDataSource dataSource, string name)
			{
				// Creating a source from a data source builds two objects: an AddSource under this
				// operation's parent, and a DataSource named by the caller under this operation
				// that uses that AddSource as its source operation.
				var createdSource = new DataSetOperations.AddSource(this.Parent, (ServiceStudio.Model.Interfaces.IDataSource)dataSource);
				var aliasedSource = new DataSource(this, name)
				{
					SourceOperation = createdSource
				};
				return aliasedSource;
			}

			BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.Aggregates.Full.IOperation.Metadata
		{
			get
			{
				// The wrapper is given a delegate for the Metadata collection, not the collection
				// itself, together with an identity conversion.
				return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
			}
		}

		System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.Aggregates.Full.IOperation.TextResources
		{
			get
			{
				// A null text-resource object or a null resource list both give an empty sequence.
				var result = TextResources?.Resources;
				return result != null ? result : Enumerable.Empty<BridaNia.Model.ITextResource>();
			}
		}
				T BridaNia.Model.Logic.Aggregates.Full.IOperation.CreateMetadata<T>(string name, string managedBy)
		{
			// managedBy is passed as the only extra constructor argument, after this operation as
			// owner and a null second argument.
			return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
		}

void BridaNia.Model.Logic.Aggregates.Full.IOperation.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
		{
			// Converts the API culture value to a CultureInfo before delegating.
			CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
		}

		void BridaNia.Model.Logic.Aggregates.Full.IOperation.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
		{
			CreateOrUpdateTranslationBehavior(id, behavior);
		}
	string BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.Name
			{
				get
				{
					return Name;
				}
				set
				{
					// Renames go through SetName, not a direct field write.
					SetName(value);
				}
			}

			System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Aggregates.ICalculatedAttribute> BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.CalculatedAttributes
			{
				get
				{
					// OfType both filters and casts, so entries that don't implement the API
					// interface are left out.
					return this.CalculatedAttributes.OfType<BridaNia.Model.Logic.Aggregates.ICalculatedAttribute>();
				}
			}
					BridaNia.Model.ISequence<BridaNia.Model.Logic.Aggregates.IFilter> BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.Filters
				{
					get
					{
						// Each of these sequences wraps a delegate for its model collection, with
						// an identity conversion.
						return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.Logic.Aggregates.IFilter, ServiceStudio.Model.Filter>(()=>Filters, c => c);
					}
				}
					BridaNia.Model.ISequence<BridaNia.Model.Logic.Aggregates.Full.IJoin> BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.Joins
				{
					get
					{
						return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.Logic.Aggregates.Full.IJoin, ServiceStudio.Model.JoinCondition>(()=>Joins, c => c);
					}
				}
					BridaNia.Model.ISequence<BridaNia.Model.Logic.Aggregates.ISort> BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.Sorts
				{
					get
					{
						return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.Logic.Aggregates.ISort, ServiceStudio.Model.AttributeSort>(()=>Sorts, c => c);
					}
				}
					System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Aggregates.Full.IAliasedSource> BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.Sources
			{
				get
				{
					// Only sources that implement the aliased-source interface are exposed.
					return this.Sources.OfType<BridaNia.Model.Logic.Aggregates.Full.IAliasedSource>();
				}
			}

			BridaNia.Model.Logic.Aggregates.ICalculatedAttribute BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.CreateCalculatedAttribute(string name, 
		BridaNia.Model.IKey key)
		{
			// Converts the API key to an ObjectKey so the new attribute takes the key the caller
			// chose.
			return new ServiceStudio.Model.CalculatedAttribute(this,
			AbstractObject.ToObjectKey(key),
							name: name);
		}

				BridaNia.Model.Logic.Aggregates.IFilter BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.CreateFilter()
		{
			return new ServiceStudio.Model.Filter(this
												);
		}

				BridaNia.Model.Logic.Aggregates.Full.IJoin BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.CreateJoin()
		{
			return new ServiceStudio.Model.JoinCondition(this
												);
		}

				BridaNia.Model.Logic.Aggregates.ISort BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.CreateSort()
		{
			return new ServiceStudio.Model.AttributeSort(this
												);
		}

				BridaNia.Model.Logic.Aggregates.Full.IAliasedSource BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation.CreateSource(string name, 
		BridaNia.Model.IKey key)
		{
			// Creates an empty named source under this operation with the caller's key; unlike the
			// other CreateSource, no AddSource is attached.
			return new ServiceStudio.Model.DataSource(this,
			AbstractObject.ToObjectKey(key),
							name: name);
		}
			public override IEnumerable<AttributeReference> PreviewAttributes
            {
                get
                {
                    // Concat and SelectMany are deferred, so the sequence reads the current
                    // sources and calculated attributes each time it is enumerated, with all
                    // source previews before any calculated-attribute preview.
                    var enumerableSources = this.Sources.SelectMany(ds => ds.PreviewAttributes);
                    var enumerableCalcAttributes = this.CalculatedAttributes.SelectMany(attr => attr.PreviewAttributes);
                    var results = enumerableSources.Concat(enumerableCalcAttributes);
                    return results;
                }
            }

            /// <summary>
            /// Anonymous sources contribute their source operation's fields in place of a field of
            /// their own; named sources add one field each, typed by their element type; calculated
            /// attributes come last. Null names and anonymous sources with no operation are
            /// skipped. Example: named source A, an anonymous source whose operation yields X and
            /// Y, and calculated attribute C give A, X, Y, C.
            /// </summary>
            public override IEnumerable<FieldInformation> GetFieldsForType()
            {
                List<FieldInformation> results = new List<FieldInformation>();
                foreach (var ds in this.Sources)
                {
                    if (ds.IsAnonymous)
                    {
                        if(ds.SourceOperation != null)
                        {
                            results.AddRange(ds.SourceOperation.GetFieldsForType());
                        }
                    }
                    else
                    {
                        if(ds.Name != null)
                        {
                            results.Add(new FieldInformation(ds.Name, ds.ElementType, ds));
                        }
                    }
                }

                foreach (var attr in this.CalculatedAttributes)
                {
                    if(attr.Name != null)
                    {
                        results.Add(new FieldInformation(attr.Name, attr.Type, attr));
                    }
                }

                return results;
            }
        }
    }
}
