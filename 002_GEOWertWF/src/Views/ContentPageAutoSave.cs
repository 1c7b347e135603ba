/*
 * Saves the current project through App.Projekt.SpeichernWennDirty each time a derived page
 * disappears.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using IXRITRA.XF.Controls;
using DevExpress.XamarinForms.Editors;

namespace GEOWertWF.Views
{
    public class ContentPageAutoSave : GsStandardContentPage
    {
        public ContentPageAutoSave()
        {
            // Base constructors run first, so this save handler fires before any Disappearing
            // handler a subclass adds.
            this.Disappearing += ContentPageAutoSave_Disappearing;
        }

        private void ContentPageAutoSave_Disappearing(object sender, EventArgs e)
        {
            App.Projekt.SpeichernWennDirty();
        }
    }
}
