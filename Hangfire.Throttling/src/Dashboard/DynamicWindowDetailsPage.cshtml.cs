#pragma warning disable 1591

namespace Hangfire.Throttling.Dashboard
{
    using System;
    using System.Globalization;
    using System.Linq;
    using global::Hangfire;
    using global::Hangfire.Annotations;
    using global::Hangfire.Common;
    using global::Hangfire.Dashboard;
    using global::Hangfire.Dashboard.Pages;
    using global::Hangfire.Server;
    using global::Hangfire.Storage;
    using global::Hangfire.States;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    internal class DynamicWindowDetailsPage : global::Hangfire.Dashboard.RazorPage
    {
#line hidden

        public DynamicWindowDetailsPage(string dynamicWindowId)
        {
            DynamicWindowId = ThrottlingHelper.NormalizeId(dynamicWindowId);
        }

        public string DynamicWindowId { get; }

        public override void Execute()
        {
            WriteLiteral("\r\n");

            WriteLiteral("\r\n");

            
            #line 51 "DynamicWindowDetailsPage.cshtml"
  
    Layout = new LayoutPage($"Dynamic Window \"{DynamicWindowId}\"");

    DynamicWindow dynamicWindow;
    string description;
    using (var connection = Storage.GetConnection().AsJobStorageConnection())
    {
        dynamicWindow = connection.GetDynamicWindowWithDescription(DynamicWindowId, out description);
    }

    long timestamp = JobHelper.ToTimestamp(DateTime.UtcNow);
    dynamicWindow?.ExpireWindows(timestamp);


            
            #line default
            #line hidden
            WriteLiteral("\n<style>\n    .table-vertical thead > tr > th,\n    .table-vertical thead > tr > td,\n    .table-vertical tbody > tr > th,\n    .table-vertical tbody > tr > td,\n    .table-vertical tfoot > tr > th,\n    .table-vertical tfoot > tr > td {\n        border: none;\n    }\n\n    .table-vertical tbody > tr > th {\n        border-right: solid 1px #ddd;\n    }\n</style>\n\n<div class=\"row\">\n    <div class=\"col-md-3\">\n        ");

            
            #line 74 "DynamicWindowDetailsPage.cshtml"
   Write(Html.ThrottlingSideBar());

            
            #line default
            #line hidden
            WriteLiteral("\r\n    </div>\r\n    <div class=\"col-md-9\">\r\n        <h1 class=\"page-header\">Dynamic Window \"");

            
            #line 77 "DynamicWindowDetailsPage.cshtml"
                                          Write(DynamicWindowId);

            
            #line default
            #line hidden
            WriteLiteral("\"</h1>\r\n\r\n");

            
            #line 79 "DynamicWindowDetailsPage.cshtml"
 if (dynamicWindow == null)
{

            
            #line default
            #line hidden
            WriteLiteral("            <div class=\"alert alert-danger\">Couldn\'t de-serialize the given object. " +
"Try to reload the page.</div>\r\n");

            
            #line 82 "DynamicWindowDetailsPage.cshtml"
}
else
{

            
            #line default
            #line hidden
            WriteLiteral("            <table class=\"table table-vertical\">\n                <colgroup>\n                    <col style=\"width: 20%;\">\n                    <col>\n                </colgroup>\n                <tr>\n                    <th>Id</th>\n                    <td>");

            
            #line 91 "DynamicWindowDetailsPage.cshtml"
                   Write(DynamicWindowId);

            
            #line default
            #line hidden
            WriteLiteral("</td>\r\n                </tr>\r\n");

            
            #line 93 "DynamicWindowDetailsPage.cshtml"
                
            
            #line default
            #line hidden

            
            #line 93 "DynamicWindowDetailsPage.cshtml"
                 if (dynamicWindow.Limit.HasValue)
                {

            
            #line default
            #line hidden
            WriteLiteral("                    <tr>\r\n                        <th>Capacity</th>\r\n              " +
"          <td>\r\n                            ");

            
            #line 98 "DynamicWindowDetailsPage.cshtml"
                       Write(dynamicWindow.Windows.Sum(x => x.Value.Limit));

            
            #line default
            #line hidden
            WriteLiteral("&nbsp;")
            ;
            
            #line 96 "DynamicWindowDetailsPage.cshtml"
                          WriteLiteral("/");

            
            #line default
            #line hidden
            WriteLiteral("&nbsp;");

            
            #line 98 "DynamicWindowDetailsPage.cshtml"
                                             Write(dynamicWindow.Limit);

            
            #line default
            #line hidden
            WriteLiteral("\r\n                        </td>\r\n                    </tr>\r\n");

            
            #line 101 "DynamicWindowDetailsPage.cshtml"
                }

            
            #line default
            #line hidden
            WriteLiteral("                <tr>\r\n                    <th>Limit</th>\r\n                    <" +
"td>\r\n");

            
            #line 105 "DynamicWindowDetailsPage.cshtml"
                        
            
            #line default
            #line hidden

            
            #line 105 "DynamicWindowDetailsPage.cshtml"
                         if (dynamicWindow.MinWindowSize == dynamicWindow.MaxWindowSize)
                        {
                            
            
            #line default
            #line hidden
            WriteLiteral("                            ");
            
            #line 107 "DynamicWindowDetailsPage.cshtml"
                        WriteLiteral(" ");

            
            #line default
            #line hidden
            
            #line 107 "DynamicWindowDetailsPage.cshtml"
                       Write(dynamicWindow.MinWindowSize);

            
            #line default
            #line hidden
            WriteLiteral("\r\n");

            
            #line 108 "DynamicWindowDetailsPage.cshtml"
                        }
                        else
                        {
                            
            
            #line default
            #line hidden
            WriteLiteral("                            ");
            
            #line 111 "DynamicWindowDetailsPage.cshtml"
                       WriteLiteral(" [");

            
            #line default
            #line hidden
            
            #line 111 "DynamicWindowDetailsPage.cshtml"
                                 Write(dynamicWindow.MinWindowSize);

            
            #line default
            #line hidden
            
            #line 111 "DynamicWindowDetailsPage.cshtml"
                                                            WriteLiteral(",&nbsp;");

            
            #line default
            #line hidden
            
            #line 111 "DynamicWindowDetailsPage.cshtml"
                                                                                      Write(dynamicWindow.MaxWindowSize);

            
            #line default
            #line hidden
            WriteLiteral("]\r\n");

            
            #line 112 "DynamicWindowDetailsPage.cshtml"
                        }
                    

            
            #line default
            #line hidden
            WriteLiteral("                    </td>\r\n                </tr>\r\n                <tr>\r\n      " +
"              <th>Windows</th>\r\n                    <td>");

            
            #line 117 "DynamicWindowDetailsPage.cshtml"
                   Write(dynamicWindow.Windows.Count);

            
            #line default
            #line hidden
            WriteLiteral("</td>\r\n                </tr>\r\n");

            
            #line 119 "DynamicWindowDetailsPage.cshtml"
                
            
            #line default
            #line hidden

            
            #line 119 "DynamicWindowDetailsPage.cshtml"
                 if (!string.IsNullOrEmpty(description))
                {

            
            #line default
            #line hidden
            WriteLiteral("                    <tr>\r\n                        <th>Description</th>\r\n       " +
"                 <td class=\"text-muted\"><em>");

            
            #line 122 "DynamicWindowDetailsPage.cshtml"
                                                     Write(description);

            
            #line default
            #line hidden
            WriteLiteral("</em></td>\r\n                    </tr>\r\n");

            
            #line 124 "DynamicWindowDetailsPage.cshtml"
                }

            
            #line default
            #line hidden
            WriteLiteral("            </table>\r\n");

            
            #line 126 "DynamicWindowDetailsPage.cshtml"
            
            
            #line default
            #line hidden

            
            #line 126 "DynamicWindowDetailsPage.cshtml"
             if (dynamicWindow.Windows.Count == 0)
            {

            
            #line default
            #line hidden
            WriteLiteral("                <div class=\"alert alert-info\">No windows currently allocated for" +
" this dynamic window.</div>\r\n");

            
            #line 129 "DynamicWindowDetailsPage.cshtml"
            }
            else
            {

            
            #line default
            #line hidden
            WriteLiteral("                <div class=\"table-responsive\">\n                    <table class=\"table\">\n                        <thead>\n                        <tr>\n                            <th class=\"min-width\">Window</th>\n                            <th>Limit</th>\n                            <th class=\"min-width\">Count</th>\n                            <th class=\"min-width\">Next</th>\n                        </tr>\n                        </thead>\n                        <tbody>\n");

            
            #line 145 "DynamicWindowDetailsPage.cshtml"
                            
            
            #line default
            #line hidden

            
            #line 145 "DynamicWindowDetailsPage.cshtml"
                             foreach (var item in dynamicWindow.Windows.OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Value))
                            {
                                var window = item.Value;
                                window.RemoveOldCounters(timestamp);
                                var count = window.Counter;
                                var percentage = count / (double)window.Limit * 100;
                                var color = percentage > 75
                                    ? count >= window.Limit ? "danger" : "warning"
                                    : "success";
                            
            
            #line default
            #line hidden
            WriteLiteral("                            <tr>\r\n                                <td class=\"min-width\">");

            
            #line 154 "DynamicWindowDetailsPage.cshtml"
                                              Write(item.Key);

            
            #line default
            #line hidden
            WriteLiteral("</td>\r\n                                <td>\r\n                                    <div class=\"progress\" style=\"margin-bottom: 0;\">\r\n                                        <div class=\"progress-bar progress-bar-");

            
            #line 156 "DynamicWindowDetailsPage.cshtml"
                                                                              Write(color);

            
            #line default
            #line hidden
            WriteLiteral("\" role=\"progressbar\" aria-valuemin=\"0\" aria-valuemax=\"100\" aria-valuenow=\"");

            
            #line 156 "DynamicWindowDetailsPage.cshtml"
                                                                                                            Write(percentage.ToString(CultureInfo.InvariantCulture));

            
            #line default
            #line hidden
            WriteLiteral("\" style=\"width: ");

            
            #line 156 "DynamicWindowDetailsPage.cshtml"
                                                                                                                                          Write(percentage.ToString(CultureInfo.InvariantCulture));

            
            #line default
            #line hidden
            WriteLiteral("%;\">\r\n                                            <span class=\"sr-only\">");

            
            #line 157 "DynamicWindowDetailsPage.cshtml"
                                                                 Write(percentage);

            
            #line default
            #line hidden
            WriteLiteral("% Current Count</span>\r\n                                        </div>\r\n                                    </div>\r\n                                </td>\r\n                                <td class=\"min-width\">\r\n                                    ");

            
            #line 162 "DynamicWindowDetailsPage.cshtml"
                                   Write(count);

            
            #line default
            #line hidden
            WriteLiteral("&nbsp;")
            ;
            
            #line 160 "DynamicWindowDetailsPage.cshtml"
                                  WriteLiteral("/");

            
            #line default
            #line hidden
            WriteLiteral("&nbsp;");

            
            #line 162 "DynamicWindowDetailsPage.cshtml"
                                                     Write(window.Limit);

            
            #line default
            #line hidden
            WriteLiteral("\r\n                                </td>\r\n                                <td class=\"min-width\">\r\n                                    ");

            
            #line 165 "DynamicWindowDetailsPage.cshtml"
                                   Write(Html.RelativeTime(JobHelper.FromTimestamp(timestamp) + window.GetNextWindowDelay(timestamp)));

            
            #line default
            #line hidden
            WriteLiteral("\r\n                                </td>\r\n                            </tr>\r\n");

            
            #line 168 "DynamicWindowDetailsPage.cshtml"
                            }

            
            #line default
            #line hidden
            WriteLiteral("                        </tbody>\r\n                    </table>\r\n              " +
"  </div>\r\n");

            
            #line 172 "DynamicWindowDetailsPage.cshtml"
            }

            
            #line default
            #line hidden

            
            #line 172 "DynamicWindowDetailsPage.cshtml"
             
}

            
            #line default
            #line hidden
            WriteLiteral("    </div>\r\n</div>");
        }
    }
}
#pragma warning restore 1591
