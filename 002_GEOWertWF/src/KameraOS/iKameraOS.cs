using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GEOWertWF.KameraOS
{
    /// <summary>
    /// Platform part of KameraOS, registered in the DependencyService: starts the system camera app
    /// and finds the photos it took.
    /// </summary>
    public interface iKameraOS
    {
        /// <summary>Starts the camera app; false when it could not be started.</summary>
        Task<bool> StartekameraFunktion();

        /// <summary>Paths of the photos taken since the given time.</summary>
        List<string> SammleFotos(DateTime seit);

        /// <summary>Stops what the platform started for the camera.</summary>
        void DiensteStoppen();
    }
}
