/*
 * Rewrites saved expression trees in an OML so that comparisons, concatenations and some call
 * arguments that mix Date, Time, DateTime and Text values get explicit conversions.
 * PatchCastDateTime walks every saved element and builds one CallPatch for each Call element. Each
 * patch scans the Call elements under it for binary operations and call arguments whose operand
 * types are system types. A Date or Time compared with a DateTime is wrapped in a call that
 * returns a DateTime. A DateTime or Date that meets Text, or that is passed to a call named in
 * PatchedArguments, is replaced by an expression that builds zero-padded date text, but only when
 * the effective database provider is Oracle. The provider comes from the external entity the call
 * depends on, found through a lazily loaded key map that all patches of one run share, and
 * otherwise from the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.Model.Implementation.Expressions;

namespace BridaNia.Model.Implementation.Oml {
    /// <summary>
    /// Holds only nested helper types and the static entry point PatchCastDateTime; the class
    /// itself keeps no instance state.
    /// </summary>
    internal class IntermOmlPatchingFor1200
    {
        /// <summary>
        /// Expression templates and literal builders used as replacement nodes. The templates are
        /// composite format strings: each {0} is filled with the serialized element being replaced,
        /// so that expression is copied into every placeholder of the result.
        /// </summary>
        static class CastOperation
        {
            /// <summary>
            /// Builds text from a DateTime expression {0} with nested Plus operations. Three If
            /// calls add "0" when Year(dt) is below 1000, below 100 and below 10. Then come Year,
            /// "-", an If that adds "0" when Month is below 10, Month, "-", the same for Day, Day,
            /// a space, and DateTimeToTime(dt). For year 987, month 3 and day 5 only the below-1000
            /// test is true, giving 0987, 03 and 05 joined by hyphens, then a space and the time.
            /// The nine {0} slots each get a full copy of the original.
            /// </summary>
            public const string PatchStartFormat = @"<BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                  <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                    <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                      <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                        <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                          <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                            <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                              <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                                <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                                  <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                                    <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                                      <Call Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""If"">
                                        <Argument Type=""%oD0fxvc7hUOX_305zIXIlg"" NameRef=""value"">
                                          <BinaryOperation Type=""%oD0fxvc7hUOX_305zIXIlg"" FormattingBefore="" "" Operator=""LT"">
                                            <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" NameRef=""Year"">
                                              <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                                {0}
                                              </Argument>
                                            </Call>
                                            <Integer Type=""%j2Lc0phK0kuggij4gQYfAw"" Value=""1000""></Integer>
                                          </BinaryOperation>
                                        </Argument>
                                        <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""true_return"">
                                          <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" Value=""0""></Text>
                                        </Argument>
                                        <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""false_return"">
                                          <Text Type=""%uROOBXPvQEyU76NWO+1uxQ""></Text>
                                        </Argument>
                                      </Call>
                                      <Call Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""If"">
                                        <Argument Type=""%oD0fxvc7hUOX_305zIXIlg"" NameRef=""value"">
                                          <BinaryOperation Type=""%oD0fxvc7hUOX_305zIXIlg"" FormattingBefore="" "" Operator=""LT"">
                                            <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" NameRef=""Year"">
                                              <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                                {0}
                                              </Argument>
                                            </Call>
                                            <Integer Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" Value=""100""></Integer>
                                          </BinaryOperation>
                                        </Argument>
                                        <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""true_return"">
                                          <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" Value=""0""></Text>
                                        </Argument>
                                        <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""false_return"">
                                          <Text Type=""%uROOBXPvQEyU76NWO+1uxQ""></Text>
                                        </Argument>
                                      </Call>
                                    </BinaryOperation>
                                    <Call Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""If"">
                                      <Argument Type=""%oD0fxvc7hUOX_305zIXIlg"" NameRef=""value"">
                                        <BinaryOperation Type=""%oD0fxvc7hUOX_305zIXIlg"" FormattingBefore="" "" Operator=""LT"">
                                          <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" NameRef=""Year"">
                                            <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                              {0}
                                            </Argument>
                                          </Call>
                                          <Integer Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" Value=""10""></Integer>
                                        </BinaryOperation>
                                      </Argument>
                                      <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""true_return"">
                                        <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" Value=""0""></Text>
                                      </Argument>
                                      <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""false_return"">
                                        <Text Type=""%uROOBXPvQEyU76NWO+1uxQ""></Text>
                                      </Argument>
                                    </Call>
                                  </BinaryOperation>
                                  <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" NameRef=""Year"">
                                    <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                      {0}
                                    </Argument>
                                  </Call>
                                </BinaryOperation>
                                <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Value=""-""></Text>
                              </BinaryOperation>
                              <Call Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""If"">
                                <Argument Type=""%oD0fxvc7hUOX_305zIXIlg"" NameRef=""value"">
                                  <BinaryOperation Type=""%oD0fxvc7hUOX_305zIXIlg"" FormattingBefore="" "" Operator=""LT"">
                                    <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" NameRef=""Month"">
                                      <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                        {0}
                                      </Argument>
                                    </Call>
                                    <Integer Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" Value=""10""></Integer>
                                  </BinaryOperation>
                                </Argument>
                                <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""true_return"">
                                  <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" Value=""0""></Text>
                                </Argument>
                                <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""false_return"">
                                  <Text Type=""%uROOBXPvQEyU76NWO+1uxQ""></Text>
                                </Argument>
                              </Call>
                            </BinaryOperation>
                            <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" NameRef=""Month"">
                              <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                {0}
                              </Argument>
                            </Call>
                          </BinaryOperation>
                          <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Value=""-""></Text>
                        </BinaryOperation>
                        <Call Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""If"">
                          <Argument Type=""%oD0fxvc7hUOX_305zIXIlg"" NameRef=""value"">
                            <BinaryOperation Type=""%oD0fxvc7hUOX_305zIXIlg"" FormattingBefore="" "" Operator=""LT"">
                              <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" NameRef=""Day"">
                                <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                  {0}
                                </Argument>
                              </Call>
                              <Integer Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" Value=""10""></Integer>
                            </BinaryOperation>
                          </Argument>
                          <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""true_return"">
                            <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" Value=""0""></Text>
                          </Argument>
                          <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""false_return"">
                            <Text Type=""%uROOBXPvQEyU76NWO+1uxQ""></Text>
                          </Argument>
                        </Call>
                      </BinaryOperation>
                      <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" NameRef=""Day"">
                        <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                          {0}
                        </Argument>
                      </Call>
                    </BinaryOperation>
                    <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Value="" ""></Text>
                  </BinaryOperation>
                  <Call Type=""%Qs4rEIsOoUmXjigHsikpCg"" FormattingBefore="" "" NameRef=""DateTimeToTime"">
                    <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                      {0}
                    </Argument>
                  </Call>
                </BinaryOperation>";

            /// <summary>
            /// The same padded year, month and day construction as PatchStartFormat, but with no
            /// trailing space or DateTimeToTime, so the eight copies of {0} give only
            /// year-month-day text. {1} is placed before the space in the first If's
            /// FormattingBefore and {2} becomes the last Day call's FormattingAfter, so the
            /// replacement keeps the formatting that surrounded the replaced node.
            /// </summary>
            public const string CastDateToTextFormat = @"<BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                  <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                    <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                      <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                        <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                          <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                            <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                              <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                                <BinaryOperation Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Operator=""Plus"">
                                  <Call Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore=""{1} "" NameRef=""If"">
                                    <Argument Type=""%oD0fxvc7hUOX_305zIXIlg"" NameRef=""value"">
                                      <BinaryOperation Type=""%oD0fxvc7hUOX_305zIXIlg"" FormattingBefore="" "" Operator=""LT"">
                                        <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" NameRef=""Year"">
                                          <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                            {0}
                                          </Argument>
                                        </Call>
                                        <Integer Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" Value=""1000""></Integer>
                                      </BinaryOperation>
                                    </Argument>
                                    <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""true_return"">
                                      <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" Value=""0""></Text>
                                    </Argument>
                                    <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""false_return"">
                                      <Text Type=""%uROOBXPvQEyU76NWO+1uxQ""></Text>
                                    </Argument>
                                  </Call>
                                  <Call Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""If"">
                                    <Argument Type=""%oD0fxvc7hUOX_305zIXIlg"" NameRef=""value"">
                                      <BinaryOperation Type=""%oD0fxvc7hUOX_305zIXIlg"" FormattingBefore="" "" Operator=""LT"">
                                        <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" NameRef=""Year"">
                                          <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                            {0}
                                          </Argument>
                                        </Call>
                                        <Integer Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" Value=""100""></Integer>
                                      </BinaryOperation>
                                    </Argument>
                                    <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""true_return"">
                                      <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" Value=""0""></Text>
                                    </Argument>
                                    <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""false_return"">
                                      <Text Type=""%uROOBXPvQEyU76NWO+1uxQ""></Text>
                                    </Argument>
                                  </Call>
                                </BinaryOperation>
                                <Call Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""If"">
                                  <Argument Type=""%oD0fxvc7hUOX_305zIXIlg"" NameRef=""value"">
                                    <BinaryOperation Type=""%oD0fxvc7hUOX_305zIXIlg"" FormattingBefore="" "" Operator=""LT"">
                                      <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" NameRef=""Year"">
                                        <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                          {0}
                                        </Argument>
                                      </Call>
                                      <Integer Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" Value=""10""></Integer>
                                    </BinaryOperation>
                                  </Argument>
                                  <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""true_return"">
                                    <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" Value=""0""></Text>
                                  </Argument>
                                  <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""false_return"">
                                    <Text Type=""%uROOBXPvQEyU76NWO+1uxQ""></Text>
                                  </Argument>
                                </Call>
                              </BinaryOperation>
                              <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" NameRef=""Year"">
                                <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                  {0}
                                </Argument>
                              </Call>
                            </BinaryOperation>
                            <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Value=""-""></Text>
                          </BinaryOperation>
                          <Call Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""If"">
                            <Argument Type=""%oD0fxvc7hUOX_305zIXIlg"" NameRef=""value"">
                              <BinaryOperation Type=""%oD0fxvc7hUOX_305zIXIlg"" FormattingBefore="" "" Operator=""LT"">
                                <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" NameRef=""Month"">
                                  <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                                    {0}
                                  </Argument>
                                </Call>
                                <Integer Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" Value=""10""></Integer>
                              </BinaryOperation>
                            </Argument>
                            <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""true_return"">
                              <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" Value=""0""></Text>
                            </Argument>
                            <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""false_return"">
                              <Text Type=""%uROOBXPvQEyU76NWO+1uxQ""></Text>
                            </Argument>
                          </Call>
                        </BinaryOperation>
                        <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" NameRef=""Month"">
                          <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                            {0}
                          </Argument>
                        </Call>
                      </BinaryOperation>
                      <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" Value=""-""></Text>
                    </BinaryOperation>
                    <Call Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""If"">
                      <Argument Type=""%oD0fxvc7hUOX_305zIXIlg"" NameRef=""value"">
                        <BinaryOperation Type=""%oD0fxvc7hUOX_305zIXIlg"" FormattingBefore="" "" Operator=""LT"">
                          <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" NameRef=""Day"">
                            <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                              {0}
                            </Argument>
                          </Call>
                          <Integer Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" Value=""10""></Integer>
                        </BinaryOperation>
                      </Argument>
                      <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""true_return"">
                        <Text Type=""%uROOBXPvQEyU76NWO+1uxQ"" Value=""0""></Text>
                      </Argument>
                      <Argument Type=""%uROOBXPvQEyU76NWO+1uxQ"" FormattingBefore="" "" NameRef=""false_return"">
                        <Text Type=""%uROOBXPvQEyU76NWO+1uxQ""></Text>
                      </Argument>
                    </Call>
                  </BinaryOperation>
                  <Call Type=""%j2Lc0phK0kuggij4gQYfAw"" FormattingBefore="" "" FormattingAfter=""{2}"" NameRef=""Day"">
                    <Argument Type=""%TI32kQokwEyLhBq6zdg2Tw"" NameRef=""dt"">
                      {0}
                    </Argument>
                  </Call>
                </BinaryOperation>";

            /// <summary>
            /// Creates a new Type attribute that carries the serialized integer system key, so each
            /// generated integer node gets its own attribute instance.
            /// </summary>
            public static XAttribute IntegerTypeAttribute()
            {
                return new XAttribute(
                    CallEvaluationCacheKeys.Type,
                    new SystemCompoundKey(FixedKeys.IntegerType).ToString()
                );
            }

            /// <summary>
            /// Integer literal with Value 1, used by WrapTimeWithDateTimeConversion for the year,
            /// month and day arguments.
            /// </summary>
            public static XElement IntegerLiteral()
            {
                return new XElement(
                    "Integer",
                    IntegerTypeAttribute(),
                    new XAttribute(ExpressionProperties.Value.Name, "1")
                );
            }
        }

        /// <summary>
        /// Element names, attribute names and system type keys used while inspecting and building
        /// expression XML. The static constructor fills the readonly fields from
        /// ExpressionProperties, FixedKeys and CallKeys before the first member is used.
        /// </summary>
        static class CallEvaluationCacheKeys
        {
            public const string Call = "Call";
            public const string Argument = "Argument";

            public static readonly string Type;
            public static readonly string NameReference;
            public static readonly ObjectKey DateTimeType;
            public static readonly ObjectKey DateType;
            public static readonly ObjectKey TimeType;
            public static readonly ObjectKey TextType;
            /// <summary>
            /// Call names whose arguments are converted in the second pass of
            /// AddCoercionToTextIfNeeded; they are matched against a call's NameRef attribute. Each
            /// entry is read by index from a CallKeys array, so an array shorter than the indices
            /// used here makes the static constructor throw.
            /// </summary>
            public static readonly HashSet<string> PatchedArguments;
            /// <summary>
            /// Serialized DateTime system key, computed once and used as the Type of every
            /// generated call that returns a DateTime.
            /// </summary>
            public static readonly string DateTimeTypeKey;

            static CallEvaluationCacheKeys()
            {
                Type = ExpressionProperties.Type.Name;
                NameReference = ExpressionProperties.NameReference.Name;
                DateTimeType = FixedKeys.DateTimeType;
                DateType = FixedKeys.DateType;
                TimeType = FixedKeys.TimeType;
                TextType = FixedKeys.TextType;

                DateTimeTypeKey = new SystemCompoundKey(DateTimeType).ToString();

                // Being a HashSet, any name that occurs in more than one CallKeys array is stored
                // only once.
                PatchedArguments = new HashSet<string>
                {
                    CallKeys.DateTimeBetween[0],
                                  CallKeys.DateTimeBetween[1], CallKeys.DateTimeBetween[2], CallKeys.DateTimeBetween[3],

                    CallKeys.Compare[0], CallKeys.Compare[1],
                    CallKeys.Compare[2],
                                     CallKeys.Compare[3], CallKeys.Compare[4],
                    CallKeys.Compare[5],

                    CallKeys.DateTimeToText[0],
                    CallKeys.DateTimeToText[1],
                    CallKeys.DateTimeDiff[0],
                    CallKeys.DateTimeDiff[1],
                    CallKeys.DateTimeFormat[0],
                    CallKeys.DateTimeFormat[1],
                    CallKeys.DateTimeFormatTime[0],
                    CallKeys.DateTimeFormatTime[1]
                };
            }
        }

        /// <summary>
        /// Patches the expressions under one saved Call element. The constructor captures the
        /// element's Call descendants, its name and reference for tracing, and the external entity
        /// it depends on. AddCoercionToTextIfNeeded then rewrites the XML in place. The provider
        /// check runs at most once per patch, and only when a text conversion is about to be made.
        /// </summary>
        class CallPatch
        {
            /// <summary>
            /// Lazy LINQ query over the Call descendants. It is evaluated when
            /// AddCoercionToTextIfNeeded enumerates it, so it sees the tree as it is at that point,
            /// not as it was at construction.
            /// </summary>
            private readonly IEnumerable<XElement> Descendants;
            private readonly string CallName;
            private readonly string CallReference;
            /// <summary>
            /// Original key of the external entity this call depends on. It is null when no
            /// qualifying reference was found or the key is not in the reference map, and null
            /// makes the provider check use the server provider.
            /// </summary>
            private readonly ObjectKey ExternalEntityKey;
            private readonly IInformationForESpaceUpgrade TargetProviderInformation;
            /// <summary>
            /// Cache for DoesCodingRuleApply: null until first computed, then the Oracle result.
            /// </summary>
            private bool? IsOracleDBProvider;

            /// <summary>
            /// Logs one info line for each rewrite, naming the call and its reference and then the
            /// two messages the caller passes, in the order given.
            /// </summary>
            private void TraceInfoEvent(string formatMessage, string oldValue)
            {
                OSTrace.Info(
                    "Patching call to Cast<DateTime>, Cast<Date> or Cast<Time> in expression ({0}, {1}). {2} ==> {3}.",
                    CallName,
                    CallReference,
                    formatMessage,
                    oldValue
                );
            }

            /// <summary>
            /// Turns a Date operand into DateToDateTime(d: original) typed as DateTime, so it can
            /// be compared with a DateTime operand; the caller swaps the original node for the
            /// result.
            /// </summary>
            private XElement WrapDateWithDateTimeConversion(XElement original)
            {
                string formatMessage = @"Wrapping with Cast<DateTime, <old value>>";
                string oldValue = @"Cast<text, <old value>>";

                TraceInfoEvent(formatMessage, oldValue);

                // The formatting moves from the wrapped expression to the wrapping call.
                XAttribute formattingBefore = original.Attribute("FormattingBefore");
                // The removal has to happen before the copy made for the argument, or the copy
                // would carry the same formatting as the wrapper. A missing attribute is null
                // here, and the XElement constructor ignores null content.
                original.RemoveAttribute("FormattingBefore");
                XAttribute formattingAfter = original.Attribute("FormattingAfter");
                original.RemoveAttribute("FormattingAfter");

                // The argument, typed Date and named d, holds a deep copy of the original.
                XElement argument = new XElement(
                    CallEvaluationCacheKeys.Argument,
                    new XAttribute(
                        CallEvaluationCacheKeys.Type,
                        new SystemCompoundKey(CallEvaluationCacheKeys.DateType).ToString()
                    ),
                    new XAttribute(CallEvaluationCacheKeys.NameReference, "d"),
                    new XElement(original)
                );

                return new XElement(
                    CallEvaluationCacheKeys.Call,
                    new XAttribute(CallEvaluationCacheKeys.Type, CallEvaluationCacheKeys.DateTimeTypeKey),
                    new XAttribute(CallEvaluationCacheKeys.NameReference, "DateToDateTime"),
                    argument,
                    formattingBefore,
                    formattingAfter
                );
            }

            /// <summary>
            /// Turns a Time operand into NewDateTime(1, 1, 1, Hour(t), Minute(t), Second(t)), so a
            /// time of 13:45:30 becomes a DateTime on year 1, month 1, day 1 at 13:45:30. Unlike
            /// the Date wrapper, this leaves the formatting attributes on the copies of the
            /// original.
            /// </summary>
            private XElement WrapTimeWithDateTimeConversion(XElement original)
            {
                string formatMessage = @"Wrapping with NewDateTime<<old value>>";
                string oldValue = @"<old value>";

                TraceInfoEvent(formatMessage, oldValue);

                // Builds an integer-typed call functionName(t: copy of original). It is called
                // three times, so the original expression appears three times in the result.
                XElement TimePart(string functionName)
                {
                    XElement timeArgument = new XElement(
                        CallEvaluationCacheKeys.Argument,
                        new XAttribute(
                            CallEvaluationCacheKeys.Type,
                            new SystemCompoundKey(CallEvaluationCacheKeys.TimeType).ToString()
                        ),
                        new XAttribute(CallEvaluationCacheKeys.NameReference, "t"),
                        new XElement(original)
                    );
                    return new XElement(
                        CallEvaluationCacheKeys.Call,
                        CastOperation.IntegerTypeAttribute(),
                        new XAttribute(CallEvaluationCacheKeys.NameReference, functionName),
                        timeArgument
                    );
                }

                // Wraps a value in an integer-typed Argument with the given NameRef.
                XElement Argument(string argumentName, XElement value)
                {
                    return new XElement(
                        CallEvaluationCacheKeys.Argument,
                        CastOperation.IntegerTypeAttribute(),
                        new XAttribute(CallEvaluationCacheKeys.NameReference, argumentName),
                        value
                    );
                }

                // The arguments are appended to NewDateTime in this order: year, month, day, hour,
                // minute, second.
                XElement year = Argument("year", CastOperation.IntegerLiteral());
                XElement month = Argument("month", CastOperation.IntegerLiteral());
                XElement day = Argument("day", CastOperation.IntegerLiteral());
                XElement hour = Argument("hour", TimePart("Hour"));
                XElement minute = Argument("minute", TimePart("Minute"));
                XElement second = Argument("second", TimePart("Second"));

                return new XElement(
                    CallEvaluationCacheKeys.Call,
                    new XAttribute(CallEvaluationCacheKeys.Type, CallEvaluationCacheKeys.DateTimeTypeKey),
                    new XAttribute(CallEvaluationCacheKeys.NameReference, "NewDateTime"),
                    year, month, day, hour, minute, second
                );
            }

            /// <summary>
            /// Replaces a DateTime expression with the padded text from PatchStartFormat. The
            /// original's XML string fills every {0}, and the formatted string is parsed back into
            /// a new element. The formatting attributes are not moved, so they stay on each
            /// embedded copy.
            /// </summary>
            private XElement PatchDateTimeToTextCall(XElement original)
            {
                string formatMessage = @"Replacing DateTime,DateTimeToText with Cast<text, Cast<Date, value>>";
                string oldValue = @"DateTime,DateTimeToText with value";

                TraceInfoEvent(formatMessage, oldValue);

                return XElement.Parse(String.Format(CastOperation.PatchStartFormat, original));
            }

            /// <summary>
            /// Replaces a Date expression with the CastDateToTextFormat text. FormattingBefore and
            /// FormattingAfter are taken off first, so the copies placed in {0} carry no
            /// formatting, and their values go into {1} and {2} instead; a missing attribute puts
            /// an empty string there.
            /// </summary>
            private XElement PatchDateTimeFormatCall(XElement original)
            {
                string formatMessage = @"Replacing DateTimeFormat with Cast<DateTime> argument";
                string oldValue = @"DateTimeFormat with Cast<DateTime> argument";

                TraceInfoEvent(formatMessage, oldValue);

                // The formatting moves from the replaced expression to the text expression.
                XAttribute formattingBefore = original.Attribute("FormattingBefore");
                original.RemoveAttribute("FormattingBefore");
                XAttribute formattingAfter = original.Attribute("FormattingAfter");
                original.RemoveAttribute("FormattingAfter");

                XElement newValue =
                    XElement.Parse(
                        String.Format(
                            CastOperation.CastDateToTextFormat,
                            original,
                            formattingBefore == null ? "" : formattingBefore.Value,
                            formattingAfter == null ? "" : formattingAfter.Value
                            )
                        );

                return newValue;
            }

            /// <summary>
            /// True when the effective database provider serializes to the same name as
            /// DBMSType.Oracle. The external entity's provider is used first; when there is no
            /// external entity or it has no provider, the server provider is used. The result is
            /// cached in IsOracleDBProvider, so providers are queried at most once per patch.
            /// </summary>
            private bool DoesCodingRuleApply
            {
                get
                {
                    if (IsOracleDBProvider.HasValue) return IsOracleDBProvider.Value;

                    DatabaseProviderKey providerKey = ExternalEntityKey != null
                        ? TargetProviderInformation.GetExternalEntityDatabaseProvider(ExternalEntityKey)
                        : null;

                    providerKey = providerKey ?? TargetProviderInformation.ServerDatabaseProviderKey;

                    // This is an exact string comparison between the provider key's serialized
                    // form and the enum member's name.
                    IsOracleDBProvider = (providerKey.Serialize() == DBMSType.Oracle.ToString());

                    return IsOracleDBProvider.Value;
                }
            }

            /// <summary>
            /// Records the saved element's Call descendants, name and reference. It then searches
            /// the CallReference child for the first entry whose reference role is AllDependencies
            /// and whose key is a child compound key, and takes that child part's object key as the
            /// external entity. The key is translated through the shared ReferencedEntityKeys map,
            /// which loads the References fragment the first time any patch needs it.
            /// </summary>
            public CallPatch(XElement thisSavedElement, IInformationForESpaceUpgrade informationForESpaceUpgrade,
                ReferencedEntityKeys referencedEntityKeys)
            {
                Descendants = thisSavedElement.Descendants(CallEvaluationCacheKeys.Call);

                CallName = thisSavedElement.GetAttribute(CallKeys.Name.Name);
                CallReference = thisSavedElement.GetAttribute(CallKeys.Reference.Name);

                XElement callReferenceElement = thisSavedElement.Element(ExpressionKeys.CallReference.ToString());

                // External entity referenced by this element
                ObjectKey externalEntity = null;
                if (callReferenceElement != null)
                {
                    foreach (var argument in callReferenceElement.Elements())
                    {
                        CompoundKey compoundKey =
                            OmlAttrParser.ParseReferenceKey(argument.GetAttribute(ElementKeys.Reference.Name),
                                out string role);

                        // Entries with any other role are ignored, and the break makes the first
                        // qualifying entry win.
                        if (role != CallCacheKeyRoleKeys.AllDependencies) continue;

                        ChildCompoundKey childCompoundKey = compoundKey as ChildCompoundKey;
                        if (childCompoundKey == null) continue;

                        externalEntity = childCompoundKey.ChildPart.ObjectKey;
                        break;
                    }
                }

                // With no qualifying entry, ExternalEntityKey stays null and the provider check
                // falls back to the server provider.
                if (externalEntity != null)
                    ExternalEntityKey = referencedEntityKeys.ModuleDescendantKey(externalEntity);

                TargetProviderInformation = informationForESpaceUpgrade;
            }

            /// <summary>
            /// For each Call under this element, only its first Argument and the Call directly
            /// inside that argument are inspected. Two passes then run over the inner call's
            /// subtree: binary operations first, then calls named in PatchedArguments. Each edit
            /// uses ReplaceWith, so the saved element's XML changes directly.
            /// </summary>
            public void AddCoercionToTextIfNeeded()
            {
                foreach (XElement descendant in Descendants)
                {
                    XElement argument = descendant.Element("Argument");
                    if (argument == null) continue;

                    XElement callInsideArgument = argument.Element(CallEvaluationCacheKeys.Call);
                    if (callInsideArgument == null) continue;

                    // Each operation is judged by its first two child elements; First throws if a
                    // BinaryOperation has no child. If either operand's Type is not a serialized
                    // system key, GetSystemType returns null and the operation is skipped.
                    foreach (XElement operation in callInsideArgument.Descendants("BinaryOperation"))
                    {
                        BinaryOperator binaryOperator = OmlAttrParser.GetEnum<BinaryOperator>(
                            operation.GetAttribute(ExpressionProperties.Operator.Name));
                        XElement left = operation.Elements().First();
                        XElement right = operation.Elements().Second();

                        SystemCompoundKey leftType = GetSystemType(left);
                        SystemCompoundKey rightType = GetSystemType(right);
                        if (leftType == null || rightType == null) continue;

                        // Eq and NEq count as equality; Plus is added only for the text cases,
                        // where a DateTime or Date meets Text in a comparison or a concatenation.
                        bool isEquality = binaryOperator == BinaryOperator.Eq || binaryOperator == BinaryOperator.NEq;
                        bool isEqualityOrPlus = isEquality || binaryOperator == BinaryOperator.Plus;

                        // Date on the left compared with DateTime on the right: only the left side
                        // is wrapped. This case and the Time case do not depend on the provider.
                        // The cases are tried in order, and the first match ends the checks for
                        // this operation.
                        if (leftType.Key == CallEvaluationCacheKeys.DateType && rightType.Key == CallEvaluationCacheKeys.DateTimeType && isEquality)
                        {
                            left.ReplaceWith(WrapDateWithDateTimeConversion(left));
                            continue;
                        }

                        if (leftType.Key == CallEvaluationCacheKeys.TimeType && rightType.Key == CallEvaluationCacheKeys.DateTimeType && isEquality)
                        {
                            left.ReplaceWith(WrapTimeWithDateTimeConversion(left));
                            continue;
                        }

                        // DateTime with Text under Eq, NEq or Plus is rewritten only for Oracle.
                        // DoesCodingRuleApply comes last in the condition, so the provider is
                        // looked up only when the types and operator already match. For DateTime +
                        // Text, the left operand becomes padded date text followed by a space and
                        // the time.
                        if (leftType.Key == CallEvaluationCacheKeys.DateTimeType && rightType.Key == CallEvaluationCacheKeys.TextType &&
                            isEqualityOrPlus && DoesCodingRuleApply)
                        {
                            left.ReplaceWith(PatchDateTimeToTextCall(left));
                            continue;
                        }

                        // Mirror of the previous case: the DateTime is on the right, so the right
                        // operand is replaced.
                        if (leftType.Key == CallEvaluationCacheKeys.TextType && rightType.Key == CallEvaluationCacheKeys.DateTimeType &&
                            isEqualityOrPlus && DoesCodingRuleApply)
                        {
                            right.ReplaceWith(PatchDateTimeToTextCall(right));
                            continue;
                        }

                        // Date with Text, again only for Oracle, uses the date-only template,
                        // which gives year-month-day text with no time part.
                        if (leftType.Key == CallEvaluationCacheKeys.DateType && rightType.Key == CallEvaluationCacheKeys.TextType &&
                            isEqualityOrPlus && DoesCodingRuleApply)
                        {
                            left.ReplaceWith(PatchDateTimeFormatCall(left));
                            continue;
                        }

                        // Mirror of the previous case, replacing the Date operand on the right.
                        if (leftType.Key == CallEvaluationCacheKeys.TextType && rightType.Key == CallEvaluationCacheKeys.DateType &&
                            isEqualityOrPlus && DoesCodingRuleApply)
                        {
                            right.ReplaceWith(PatchDateTimeFormatCall(right));
                        }
                    }

                    // Second pass: for calls whose NameRef is in PatchedArguments, each Argument's
                    // value is converted when it is a DateTime or Date, with no Text operand
                    // needed. Calls with any other name are skipped.
                    foreach (XElement call in callInsideArgument.Descendants(CallEvaluationCacheKeys.Call))
                    {
                        if (!CallEvaluationCacheKeys.PatchedArguments.Contains(call.GetAttribute(CallEvaluationCacheKeys.NameReference)))
                        {
                            continue;
                        }

                        foreach (XElement arg in call.Elements(CallEvaluationCacheKeys.Argument))
                        {
                            // Only the first child element of each Argument is taken as its value;
                            // First throws if the Argument has no child element.
                            XElement value = arg.Elements().First();
                            SystemCompoundKey valueType = GetSystemType(value);
                            if (valueType == null) continue;

                            // DateTime values get the date-and-time text and Date values get the
                            // date-only text; both still need the Oracle check.
                            if (valueType.Key == CallEvaluationCacheKeys.DateTimeType && DoesCodingRuleApply)
                            {
                                value.ReplaceWith(PatchDateTimeToTextCall(value));
                            }
                            else if (valueType.Key == CallEvaluationCacheKeys.DateType && DoesCodingRuleApply)
                            {
                                value.ReplaceWith(PatchDateTimeFormatCall(value));
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the system key parsed from the element's Type attribute, or null when that
            /// attribute is not a serialized system key; callers use null to skip the node.
            /// </summary>
            private static SystemCompoundKey GetSystemType(XElement element)
            {
                string type = element.GetAttribute(CallEvaluationCacheKeys.Type);
                SystemCompoundKey systemType = null;
                if (CompoundKey.IsSystemKeyInSerializedForm(type))
                {
                    systemType = (SystemCompoundKey)OmlAttrParser.ParseReferenceKey(type, out _);
                }
                return systemType;
            }
        }

        /// <summary>
        /// Maps each reference entity's Key to its OriginalKey, both read from the OML's References
        /// fragment. One instance is created per PatchCastDateTime run and shared by all of its
        /// patches, so the fragment is read once, at the first lookup.
        /// </summary>
        class ReferencedEntityKeys
        {
            private readonly Oml TargetOml;
            private IDictionary<ObjectKey, ObjectKey> EntityKeys;

            public ReferencedEntityKeys(Oml thisOml)
            {
                TargetOml = thisOml;
            }

            public ObjectKey ModuleDescendantKey(ObjectKey entityKey)
            {
                // The map is built only on first use and reused by later lookups. Dictionary.Add
                // throws if two reference entities parse to the same Key.
                if (EntityKeys == null)
                {
                    EntityKeys = new Dictionary<ObjectKey, ObjectKey>();
                    using (XElementReader reader = TargetOml.GetFragmentXmlReader("References"))
                    {
                        foreach (XElementReader reference in reader.Elements("Reference"))
                        {
                            CollectionIndex referenceEntities = CollectionIndex.ReferenceEntities;
                            foreach (XElementReader entity in reference.Element(referenceEntities.ToString()).Elements("ReferenceEntity"))
                            {
                                EntityKeys.Add(
                                    ObjectKey.Parse(entity.Attribute("Key").Value),
                                    ObjectKey.Parse(entity.Attribute("OriginalKey").Value)
                                );
                            }
                        }
                    }
                }

                // A key that is not in the map yields null, which the CallPatch constructor then
                // stores as ExternalEntityKey.
                return EntityKeys.GetValueOrDefault(entityKey);
            }
        }

        /// <summary>
        /// Creates the shared reference map. Then, for each saved element's XML, it builds a
        /// CallPatch for every Call element at any depth, the element itself included, and runs
        /// AddCoercionToTextIfNeeded on each through Apply. Because each patch also scans its own
        /// Call descendants, a nested call can be examined both by its own patch and by the patch
        /// of each enclosing Call.
        /// </summary>
        public static void PatchCastDateTime(Oml thisOml, IInformationForESpaceUpgrade informationForESpaceUpgrade)
        {
            ReferencedEntityKeys referencedEntityKeys = new ReferencedEntityKeys(thisOml);

            // This is a query expression, so no CallPatch is constructed until the result is
            // enumerated.
            IEnumerable<CallPatch> CreatePatches(XElement s)
            {
                return from c in s.DescendantsAndSelf(CallEvaluationCacheKeys.Call)
                    select new CallPatch(c, informationForESpaceUpgrade, referencedEntityKeys);
            }

            thisOml.ForEachSavedElementXml(s =>
            {
                CreatePatches(s).Apply(p => p.AddCoercionToTextIfNeeded());
            });
        }
    }
}
