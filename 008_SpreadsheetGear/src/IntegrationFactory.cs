/*
 * Lazily creates one shared factory that supplies integration objects. It looks for the factory
 * type first in this class's own assembly, then in a companion DLL in the same directory. Each
 * request then attaches the caller's context to that instance. Loading is tried only once; if it
 * fails, every later call throws.
 */
using System;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

/// <exclude/>
internal abstract class IntegrationFactory
{
	static IntegrationFactory instance;
	/// <summary>
	/// Set in the finally block, so a failed load is never retried.
	/// </summary>
	static bool loadAttempted;
	/// <summary>
	/// Also used as the lock object, paired with loadAttempted for double-checked loading.
	/// </summary>
	static string loadErrorMessage="Unable to load MinoDex.Windows.Forms.Integration.dll which contains Windows Forms and WPF integration capabilities.";
	const string IntegrationAssemblyName="MinoDex.Windows.Forms.Integration.dll";
	const string FactoryTypeName="SG.Windows.Forms.Integration.FactoryImpl";

	/// <exclude/>
	internal abstract IEditorControl CreateHost(object source);
	/// <exclude/>
	internal abstract CellBounds CreateIntegrationContext();
	/// <exclude/>
	internal abstract object TranslateObject(object source);
	/// <exclude/>
	internal void OpenView(SelectionHost host, bool flag, out IWorkbookWindow context, out object view) { Open(host, flag, null, out context, out view); }
	/// <exclude/>
	internal abstract void Open(SelectionHost host, bool flag, SpreadsheetGear.IWorkbook workbook, out IWorkbookWindow context, out object view);
	/// <exclude/>
	internal abstract void Attach(PanelContext commandHost);
	/// <exclude/>
	internal abstract SheetState GetProxy(ProxySource source);

	/// <exclude/>
	internal static IntegrationFactory GetFactory(PanelContext commandHost)
	{
		// Only the call that performed the load adds its exception detail to the error message.
		System.Exception exc=null;
		if (!loadAttempted)
			lock (loadErrorMessage)
				if (!loadAttempted)
				{
					try
					{
						System.Reflection.Assembly e=typeof(IntegrationFactory).Assembly;
						instance=e.CreateInstance(FactoryTypeName) as IntegrationFactory;
						if (instance==null)
						{
							string s=e.CodeBase;
							int loc=s.LastIndexOf('/');
							if (loc>=0)
								s=s.Substring(0, loc+1);
							System.Reflection.Assembly assembly=System.Reflection.Assembly.LoadFrom(s+IntegrationAssemblyName);
							if (assembly!=null)
								instance=assembly.CreateInstance(FactoryTypeName) as IntegrationFactory;
						}
					}
					catch (System.Exception e)
					{
						exc=e;
					}
					finally
					{
						loadAttempted=true;
					}
				}

		if (instance==null)
		{
			string s=loadErrorMessage;
			if (exc!=null)
				s+="\r\n\r\n"+exc.ToString();
			throw new System.InvalidOperationException(s);
		}

		// Runs on every call, so the shared instance holds whichever context was passed most
		// recently.
		instance.Attach(commandHost);
		return instance; 
	}

	/// <exclude/>
	internal abstract bool IsSupported(object source);
	/// <exclude/>
	internal abstract SheetState LoadComponent(ComponentSource source, string name, bool flag, out string message);
	/// <exclude/>
	internal abstract IApplicationWindow Invoke(IWorkbookWindow context, object first, object second);
}
