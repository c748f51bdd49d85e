/*
 * Keeps a list of options panels in the order they are added, disposes them together, and finds
 * one by its exact runtime type.
 */
using System;
using System.Collections.Generic;

internal class PanelRegistry
{
    private PanelContext context;
    private List<OptionsPanelBase> panels;
    
    internal PanelRegistry(PanelContext A_0)
    {
        context = A_0;
        panels = new List<OptionsPanelBase>();
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    internal int Count()
    {
        return panels.Count;
    }
    
    internal void DisposeAll()
    {
        // Each panel is disposed but stays in the list.
        for (int i = 0; i < this.Count(); i++)
        {
            panels[i].Dispose();
        }
    }
    
    internal void Add(OptionsPanelBase A_0)
    {
        panels.Add(A_0);
    }
    
    /// <summary>
    /// Matches GetType exactly, so a subclass of the given type is not found; returns the first
    /// match, or null.
    /// </summary>
    internal OptionsPanelBase FindByType(Type A_0)
    {
        for (int i = 0; i < this.Count(); i++)
        {
            OptionsPanelBase panel = panels[i];
            if (panel.GetType() == A_0)
            {
                return panel;
            }
        }
        return null;
    }
}
