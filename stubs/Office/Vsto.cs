// Stand-in for the VSTO runtime (Microsoft.Office.Tools, Microsoft.VisualStudio.Tools...): the
// add-in base class with what the generated code calls, and Load/Unload for a host.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>
    /// Imitates the VSTO runtime types the generated add-in code touches; Load runs Initialize,
    /// InitializeDataBindings and FinishInitialization in that order, and Unload calls OnShutdown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { }
    }

    public interface IEntryPoint { }

    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }
}

namespace Microsoft.VisualStudio.Tools.Office
{
    public interface IOfficeEntryPoint { }
}

namespace Microsoft.Office.Tools
{
    public class CustomTaskPaneCollection : IDisposable
    {
        public CustomTaskPaneCollection(object itemProvider, object hostContext, string primaryCookie, object container, string identifier) { }
        public void BeginInit() { }
        public void EndInit() { }
        public void Dispose() { }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    using Microsoft.Office.Core;
    using Microsoft.VisualStudio.Tools.Applications.Runtime;

    public interface IFormRegion { }

    public class FormRegionCollection : ReadOnlyCollection<IFormRegion>
    {
        public FormRegionCollection(IList<IFormRegion> list) : base(list) { }
    }

    public abstract class OutlookAddIn
    {
        private Interop.Outlook.Application application;

        protected OutlookAddIn(string primaryCookie, string identifier) { }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected ICachedDataProvider DataHost { get { return null; } }
        protected object ItemProvider { get { return null; } }
        protected object HostContext { get { return null; } }

        /// <summary>
        /// Both arguments are ignored: any type gets the Application given to Load, cast to T.
        /// </summary>
        protected T GetHostItem<T>(Type type, string primaryCookie) { return (T)(object)application; }
        public IList<IFormRegion> GetFormRegions() { return new List<IFormRegion>(); }

        protected void BeginInit() { }
        protected void EndInit() { }
        protected virtual void Initialize() { }
        protected virtual void InitializeDataBindings() { }
        protected virtual void FinishInitialization() { }
        protected virtual void OnStartup() { Startup?.Invoke(this, EventArgs.Empty); }
        protected virtual void OnShutdown() { Shutdown?.Invoke(this, EventArgs.Empty); }
        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject() { return null; }

        /// <summary>What Office does when it loads the add-in into a running Outlook.</summary>
        public void Load(Interop.Outlook.Application app)
        {
            application = app;
            Initialize();
            InitializeDataBindings();
            FinishInitialization();
        }

        /// <summary>What Office does when it asks the add-in for its ribbon.</summary>
        public IRibbonExtensibility RequestRibbon() { return CreateRibbonExtensibilityObject(); }

        public void Unload() { OnShutdown(); }
    }
}
