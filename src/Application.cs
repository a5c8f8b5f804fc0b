/*
 * Wraps the AddInHost that Media Center passes to the add-in, so the rest of the program can reach
 * its MediaCenterEnvironment without checking the host itself.
 */
using System;
using System.Collections.Generic;
using MediaBrowserWS.Code;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Microsoft.MediaCenter.UI;
using Flags = System.Collections.Generic.Dictionary<string, object>;


namespace MediaBrowserWS
{
    public class Application : ModelItem
    {
        private AddInHost host;

        public Application(AddInHost host)
        {
            this.host = host;
        }

        public MediaCenterEnvironment MediaCenterEnvironment
        {
            get
            {
                // A null host yields null here rather than an exception, so callers must check the
                // result.
                if (host == null)
                {
                    return null;
                }
                else
                {
                    return host.MediaCenterEnvironment;
                }
            }
        }

        public void Start()
        {
        }
    }
}
