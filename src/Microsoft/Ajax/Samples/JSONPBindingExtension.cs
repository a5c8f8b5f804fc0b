/*
 * Lets WCF configuration name the JSONP binding element: the extension reports JSONPBindingElement
 * as the type it stands for and builds a new instance each time a binding is created from
 * configuration.
 */
using System;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using MediaBrowser;
using MediaBrowser.LibraryManagement;
using MediaBrowser.Library.Entities;
using MediaBrowserWS.Service.Enums;
using MediaBrowserWS.Service.Classes;

namespace Microsoft.Ajax.Samples
{
    public class JsonpBindingExtension : BindingElementExtensionElement
    {
        public override Type BindingElementType
        {
            get { return typeof(JSONPBindingElement); }
        }

        protected override BindingElement CreateBindingElement()
        {
            return new JSONPBindingElement();
        }
    }
}
