// Stand-in for Steema.TeeChart.Tools (Tool, the chart's tool list, PageNumber) of Steema TeeChart for
// Xamarin.Android: a plain stand-in; the chart keeps the tools added to it.
using System.Collections.Generic;

namespace Steema.TeeChart.Tools
{
    public class Tool
    {
    }

    public class PageNumber : Tool
    {
    }

    public class ToolsCollection
    {
        private readonly List<Tool> tools = new List<Tool>();

        public void Add(Tool tool)
        {
            tools.Add(tool);
        }
    }
}
