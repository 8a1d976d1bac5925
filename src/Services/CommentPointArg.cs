/*
 * Event arguments that carry a list of comment points to handlers.
 */
using System;
using System.Collections.Generic;

namespace RENNOTIA.Town.Services
{
    public class CommentPointArg : EventArgs
    {

        public List<CommentPoint> CommentPoints;

    }
}
