using System;

namespace Topobase.License
{
    // Licence wrapper of Topobase Web, made by global_asax in its own application domain "TBWeb_License".
    public class WebWrapper : MarshalByRefObject
    {
    }
}
