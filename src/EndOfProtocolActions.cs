/*
 * Provides one shared list of localized end-of-protocol action labels. The list is built from
 * resource strings on the first read, and the same collection instance is returned on every later
 * read.
 */
using System.Collections.ObjectModel;
using DRALAREN.WPF.Framework;

namespace DRALAREN.Guide.Common
{
    public class EndOfProtocolActions
    {
        static Collection<string> s_endOfProtocolActionOptions = new Collection<string>();
        public static Collection<string> EndOfProtocolActionOptions
        {
            get
            {
                // An empty collection is the "not built yet" marker, so the nine strings are added
                // once. The order of the Add calls sets the order callers see. Because callers get
                // the mutable collection itself, clearing it causes a refill on the next read.
                if (s_endOfProtocolActionOptions.Count == 0)
                {
                    s_endOfProtocolActionOptions.Add(Resources.GetString("Msg14 End Of Protocol Action Clean"));
                    s_endOfProtocolActionOptions.Add(Resources.GetString("Msg15 End Of Protocol Action Dispose"));
                    s_endOfProtocolActionOptions.Add(Resources.GetString("Msg16 End Of Protocol Action Fill"));
                    s_endOfProtocolActionOptions.Add(Resources.GetString("Msg17 End Of Protocol Action Move"));
                    s_endOfProtocolActionOptions.Add(Resources.GetString("Msg18 End Of Protocol Action NA"));
                    s_endOfProtocolActionOptions.Add(Resources.GetString("Msg19 End Of Protocol Action Read"));
                    s_endOfProtocolActionOptions.Add(Resources.GetString("Msg20 End Of Protocol Action Replace"));
                    s_endOfProtocolActionOptions.Add(Resources.GetString("Msg21 End Of Protocol Action Seal"));
                    s_endOfProtocolActionOptions.Add(Resources.GetString("Msg22 End Of Protocol Action Store"));
                }
                return s_endOfProtocolActionOptions;
            }
        }
    }
}
