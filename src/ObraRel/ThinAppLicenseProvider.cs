using System;
using System.ComponentModel;

namespace ObraRel
{
    /// <summary>
    /// Grants a licence only when the licensing library reports one for this machine; otherwise
    /// LicenseManager.Validate throws a LicenseException.
    /// </summary>
    internal class ThinAppLicenseProvider : LicenseProvider
    {
        public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            var status = global::License.Status.GetLicenseStatus(true, true, false, false);
            if (string.IsNullOrEmpty(status))
                return null;
            return new ThinAppLicense(status);
        }

        private class ThinAppLicense : System.ComponentModel.License
        {
            private readonly string _key;

            public ThinAppLicense(string key)
            {
                _key = key;
            }

            public override string LicenseKey
            {
                get { return _key; }
            }

            public override void Dispose()
            {
            }
        }
    }
}
