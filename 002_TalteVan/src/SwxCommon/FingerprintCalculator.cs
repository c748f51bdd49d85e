using System;
using System.IO;
using System.Security.Cryptography;
using SolidWorks.Interop.sldworks;

namespace SOLROTIA.FrameWork.SolidWorks
{
    /// <summary>
    /// The fingerprint of a model: the SHA-256 of its file's content as hex text, so two files
    /// with the same content have the same fingerprint.
    /// </summary>
    public class FingerprintCalculator
    {
        private readonly ModelDoc2 _model;

        public FingerprintCalculator(SldWorks swApp, ModelDoc2 model)
        {
            _model = model;
        }

        public string Fingerprint
        {
            get
            {
                using (var sha = SHA256.Create())
                using (FileStream stream = File.OpenRead(_model.GetPathName()))
                {
                    return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "");
                }
            }
        }
    }
}
