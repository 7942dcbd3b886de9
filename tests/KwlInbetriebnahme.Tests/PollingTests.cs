/*
 * Checks that Initialize fills parameter values from the unit and evaluates each parameter's
 * dependencies against it. Temperatur (200 = "21") is visible when 201 holds "1" and is enabled
 * only in service mode. Modus (201 = "1") is visible only when 200 exceeds 30 and is enabled only
 * when service mode is off. The results arrive after Initialize returns, so the test waits up to 5
 * s before asserting.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using HERMES.Interface;
using KwlInbetriebnahme.Generic;
using KwlInbetriebnahme.Model;
using Xunit;

namespace KwlInbetriebnahme.Tests
{
    public class PollingTests
    {
        [Fact]
        public void Initialize_PollsValuesAndDependencies()
        {
            var device = TestGeraet.Mit((200, new[] { "21" }), (201, new[] { "1" }));
            var model = new Model.Model();
            var temperatur = new ParameterFloat
            {
                Name = "Temperatur", ParaId = 200, Format = "{0:0}",
                VisibilityDependency = new List<ParameterVisibilityDependency>
                {
                    new ParameterVisibilityDependency
                    {
                        ParameterOperation = new ParameterVisibilityDependency.Operation { ParaId = 201, OperationInstruction = "HasValue", Value = "1" }
                    }
                },
                EnabledDependency = new List<ParameterVisibilityDependency> { new ParameterVisibilityDependency { Identifier = "ServiceMode" } },
                EnabledStyleDependency = new List<ParameterVisibilityDependency>()
            };
            var modus = new ParameterMultiState
            {
                Name = "Modus", ParaId = 201,
                ParameterStates = new List<ParameterValueState> { new ParameterValueState { Key = "1", Value = "Automatik" } },
                VisibilityDependency = new List<ParameterVisibilityDependency>
                {
                    new ParameterVisibilityDependency
                    {
                        ParameterOperation = new ParameterVisibilityDependency.Operation { ParaId = 200, OperationInstruction = "IsGreater", Value = "30" }
                    }
                },
                EnabledDependency = new List<ParameterVisibilityDependency> { new ParameterVisibilityDependency { Identifier = "_ServiceMode" } },
                EnabledStyleDependency = new List<ParameterVisibilityDependency>()
            };
            model.CompleteParameterList.Add(temperatur);
            model.CompleteParameterList.Add(modus);

            model.Initialize(new HERMESParaInterface(), device);
            var uhr = Stopwatch.StartNew();
            // Modus becoming enabled is taken as the sign that the states have been worked out, so
            // the other values are checked right after.
            while (!modus.IsElementEnabled && uhr.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }

            Assert.Equal("21", temperatur.Value);
            Assert.True(temperatur.IsElementVisible);
            // No service mode has been set, so the ServiceMode rule keeps Temperatur disabled,
            // while "_ServiceMode" enables Modus.
            Assert.False(temperatur.IsElementEnabled);
            // The raw key "1" is shown as the text of the matching ParameterValueState.
            Assert.Equal("Automatik", modus.Value);
            // 21 is not greater than 30, so the IsGreater rule hides Modus.
            Assert.False(modus.IsElementVisible);
            Assert.True(modus.IsElementEnabled);
        }
    }
}
