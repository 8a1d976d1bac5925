/*
 * Event arguments that carry a list of photo points to handlers.
 */
using System;
using System.Collections.Generic;

namespace RENNOTIA.Town.Services
{
    public class PhotoPointArg : EventArgs
    {

        public List<PhotoPoint> PhotoPoints;

    }
}
