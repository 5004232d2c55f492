/*
 * Lazily created M3 singleton repository. It maps a model type to its XML element name through the
 * M3 model types, then looks up the builder by that name.
 */
using System;

namespace EldeVel.DocumentLoadSave.XMLBuilder.M3
{
    internal sealed class XMLBuildersRepository : DocumentLoadSave.XMLBuilder.XMLBuildersRepository
    {
        #region Singleton
        private static XMLBuildersRepository m_instance;
        private XMLBuildersRepository(){}
        public static XMLBuildersRepository Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new XMLBuildersRepository();
                return m_instance;
            }
        }
        #endregion

        public override IXMLBuilder GetXMLBuilder(Type pType)
        {
            return GetXMLBuilder(DocumentLoadSave.M3.ModelTypes.Instance.GetXMLElementName(pType));
        }
    }
}
