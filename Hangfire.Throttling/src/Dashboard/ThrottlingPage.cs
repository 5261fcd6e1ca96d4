using Hangfire.Common;
using Hangfire.Dashboard;
using Hangfire.Dashboard.Pages;
using Hangfire.Storage;

namespace Hangfire.Throttling.Dashboard
{
    /// <summary>
    /// Frame shared by the throttling pages: the side bar, the title and a table whose checked rows
    /// the command buttons post ("jobs[]") to the batch commands registered by UseThrottling.
    /// </summary>
    internal abstract class ThrottlingPage : RazorPage
    {
        protected void WriteStart(string title)
        {
            Layout = new LayoutPage(title);

            WriteLiteral("<div class=\"row\">\n    <div class=\"col-md-3\">\n        ");
            Write(Html.ThrottlingSideBar());
            WriteLiteral("\n    </div>\n    <div class=\"col-md-9\">\n        <h1 class=\"page-header\">");
            Write(title);
            WriteLiteral("</h1>\n");
        }

        /// <summary>
        /// Writes the alert and returns false when there are no rows. Commands are given as pairs
        /// of route and button text; read-only dashboards get neither buttons nor checkboxes.
        /// </summary>
        protected bool WriteTableStart(int rowCount, string emptyText, string[] commands, params string[] columns)
        {
            if (rowCount == 0)
            {
                WriteLiteral("        <div class=\"alert alert-info\">");
                Write(emptyText);
                WriteLiteral("</div>\n");
                return false;
            }

            WriteLiteral("        <div class=\"js-jobs-list\">\n            <div class=\"btn-toolbar btn-toolbar-top\">\n");
            for (var i = 0; !IsReadOnly && i < commands.Length; i += 2)
            {
                WriteLiteral("                <button class=\"js-jobs-list-command btn btn-sm btn-default\" data-url=\"");
                Write(Url.To(commands[i]));
                WriteLiteral("\" data-loading-text=\"Working...\" data-confirm=\"Do you really want to do this?\" disabled=\"disabled\">");
                Write(commands[i + 1]);
                WriteLiteral("</button>\n");
            }

            WriteLiteral("            </div>\n            <div class=\"table-responsive\">\n                <table class=\"table\">\n                    <thead>\n                    <tr>\n");
            if (!IsReadOnly)
            {
                WriteLiteral("                        <th class=\"min-width\"><input type=\"checkbox\" class=\"js-jobs-list-select-all\"/></th>\n");
            }

            foreach (var column in columns)
            {
                WriteLiteral("                        <th>");
                Write(column);
                WriteLiteral("</th>\n");
            }

            WriteLiteral("                    </tr>\n                    </thead>\n                    <tbody>\n");
            return true;
        }

        protected void WriteRowStart(string value)
        {
            WriteLiteral("                    <tr class=\"js-jobs-list-row\">");
            if (!IsReadOnly)
            {
                WriteLiteral("<td><input type=\"checkbox\" class=\"js-jobs-list-checkbox\" name=\"jobs[]\" value=\"");
                Write(value);
                WriteLiteral("\" /></td>");
            }
        }

        protected void WriteCell(object value)
        {
            WriteLiteral("<td>");
            Write(value);
            WriteLiteral("</td>");
        }

        protected void WriteLinkCell(string path, string text)
        {
            WriteLiteral("<td><a href=\"");
            Write(Url.To(path));
            WriteLiteral("\">");
            Write(text);
            WriteLiteral("</a></td>");
        }

        /// <summary>
        /// The owner held in a throttler is a job id unless a ParameterName gave another value;
        /// such owners are shown as they are.
        /// </summary>
        protected Job WriteJobCell(JobStorageConnection connection, string jobId)
        {
            var job = connection.GetJobData(jobId)?.Job;
            WriteCell(job != null ? Html.JobNameLink(jobId, job) : (object)jobId);
            return job;
        }

        protected void WriteTableEnd()
        {
            WriteLiteral("                    </tbody>\n                </table>\n            </div>\n        </div>\n");
        }

        protected void WriteEnd()
        {
            WriteLiteral("    </div>\n</div>");
        }
    }
}
