/*
 * Converts SQL highlighting definitions to and from JSON bytes. The keyword, function, operator
 * and data-type lists from a service response are copied into the local definition type and
 * serialized. Reading decodes UTF-8 and deserializes, falling back to an empty definition when the
 * JSON cannot be read.
 */
using System;
using Newtonsoft.Json;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.QueryEditors
{
    public class SQLSyntaxHighlightingSerializationService
    {
        public static byte[] SerializeServiceCenterServiceResponse(BridaNia.Communication.ServiceCenter.SQLHighlightingDefinition definition)
        {
            var serializedDefinition = JsonConvert.SerializeObject(new BridaniaSQLHighlightingDefinition
            {
                Keywords = definition.Keywords, Functions = definition.Functions, Operators = definition.Operators, DataTypes = definition.DataTypes
            });
            
            // ASCII output can be read back by the UTF-8 decoding in ParseFileContent, because
            // ASCII is a subset of UTF-8.
            return System.Text.Encoding.ASCII.GetBytes(serializedDefinition);
        }

        public static BridaniaSQLHighlightingDefinition ParseFileContent(byte[] fileContents)
        {
            var fileContentsConverted = System.Text.Encoding.UTF8.GetString(fileContents);
                
            try
            {
                return JsonConvert.DeserializeObject<BridaniaSQLHighlightingDefinition>(fileContentsConverted);
            }
            catch (Exception e)
            {
                OSTrace.Error(StringResources.LookupString(202639), e);
                // Unreadable content is traced and replaced with a default definition, so a bad
                // file does not throw to the caller.
                return new BridaniaSQLHighlightingDefinition();
            }
        }
    }
}
