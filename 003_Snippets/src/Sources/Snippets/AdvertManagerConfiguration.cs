using System;

namespace Snippets
{
    public class AdvertManagerConfiguration
    {
        public void setDefaultAdvertString(string str)
        {
            throw new NotImplementedException();
        }

        public string getAdvertString()
        {
            throw new NotImplementedException();
        }

        public bool setAdvertString(string str)
        {
            throw new NotImplementedException();
        }
    }
}
