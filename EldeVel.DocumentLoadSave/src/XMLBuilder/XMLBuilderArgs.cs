/*
 * Carries state shared by XML builders during one save: the repository, the zip writer, the save
 * args and a map of BLOB temp file names. It maps a builder's local 0–100 progress onto a
 * sub-range of the overall progress stored in the save args. This lets nested builders each report
 * 0–100 while the total advances only within the parent's share. GetLimitedBuilderArgs creates
 * child args for the slice from the current progress up to a local maximum, sharing the save args
 * and the BLOB map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DotZLib;
using EldeVel.DocumentLoadSave.DocumentSave;
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.XMLBuilder
{
    internal sealed class XMLBuilderArgs
    {
        readonly ZipWriter m_ZipWriter;
        readonly DocumentSaveArgs m_SaveArgs;
        Dictionary<string, string> m_BLOBFiles;
        readonly XMLBuildersRepository m_Repository;

        readonly decimal m_MinVal;
        readonly decimal m_MaxVal;

        public XMLBuilderArgs(XMLBuildersRepository pRepository, ZipWriter pZipWriter, DocumentSaveArgs pSaveArgs, decimal pMinVal, decimal pMaxVal)
        {
            // A minimum below the maximum is required, otherwise Bound would divide by zero or
            // invert the scale.
            if (pMinVal >= pMaxVal)
            {
                throw new ArgumentException("pMinVal must be less than pMaxVal");
            }

            m_Repository = pRepository;
            m_ZipWriter = pZipWriter;
            m_SaveArgs = pSaveArgs;
            m_BLOBFiles = new Dictionary<string, string>();
            m_MinVal = pMinVal;
            m_MaxVal = pMaxVal;
        }

        public XMLBuilderArgs(XMLBuildersRepository pRepository, ZipWriter pZipWriter, DocumentSaveArgs pSaveArgs) : this(pRepository, pZipWriter, pSaveArgs, 0, 100)
        {
        }

        public string TempDir
        {
            get { return m_SaveArgs.TempDir; }
        }

        public ZipWriter ZipWriter
        {
            get
            {
                return m_ZipWriter;
            }
        }

        public Document Document
        {
            get { return m_SaveArgs.Document; }
        }

        public XMLBuildersRepository Repository
        {
            get
            {
                return m_Repository;
            }
        }

        /// <summary>
        /// The getter converts the stored global progress to local progress. The setter clamps an
        /// overshoot of up to 0.000001 outside 0..100 and throws for anything larger.
        /// </summary>
        public decimal CurrSaveProgress
        {
            get
            {
                return Bound(m_SaveArgs.CurrSaveProgress);
            }
            set
            {
                var val = value;
                if (val > 100M) 
                { 
                    if (val - 100M > 0.000001M)
                    {
                        throw new ArgumentOutOfRangeException("value", "value can not be greater than 100");
                    }
                    val = 100M;
                }

                if (val < 0M) 
                { 
                    if (val*(-1M) > 0.000001M)
                    {
                        throw new ArgumentOutOfRangeException("value", "value can not be less than 0");
                    }
                    val = 0M;
                }

                m_SaveArgs.CurrSaveProgress = UnBound(val);
            }
        }

        /// <summary>
        /// With the range exactly 0..100, Bound and UnBound are identity mappings.
        /// </summary>
        bool HasMaxMin
        {
            get
            {
                return m_MaxVal != 100M || m_MinVal != 0M;
            }
        }

        public string GetBLOBTmpFileName(BGPageSource pSource)
        {
            string tmpFile;
            // Entries are keyed by the file-name part of the BLOB name, so sources with the same
            // file name in different folders share one entry. An unknown name yields an empty
            // string.
            if (!m_BLOBFiles.TryGetValue(Path.GetFileName(pSource.GetBLOBName()), out tmpFile))
            {
                return string.Empty;
            }
            return tmpFile;
        }

        public void SetBLOBTmpFileName(BGPageSource pSource, string pTmpFileName)
        {
            // Dictionary.Add throws if a temp name was already set for the same file name.
            m_BLOBFiles.Add(Path.GetFileName(pSource.GetBLOBName()), pTmpFileName);
        }

        public XMLBuilderArgs GetLimitedBuilderArgs(decimal pMaxVal)
        {
            if (pMaxVal > 100M)
            {
                // Values above 100 are accepted only when they round to 100 at five decimals.
                if (Math.Round(pMaxVal, 5) == 100M)
                {
                    pMaxVal = 100M;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("pMaxVal", "pMaxVal must be less or equal to 100");
                }
            }
            if (pMaxVal <= CurrSaveProgress)
            {
                throw new ArgumentOutOfRangeException("pMaxVal", "pMaxVal must be greater than CurrSaveProgress");
            }
            // Example: in a parent with range 5..90 and local progress 0,
            // GetLimitedBuilderArgs(32) gives the child the range 5 to 5+32*85/100=32.2. A local
            // 50 in the child then maps to a global 18.6.
            return new XMLBuilderArgs(Repository, ZipWriter, m_SaveArgs, UnBound(CurrSaveProgress),
                                      UnBound(pMaxVal)) { m_BLOBFiles = m_BLOBFiles };
        }
  
        /// <summary>
        /// Converts global to local progress and clamps values outside the range. For example, with
        /// range 5..90, a global 47.5 gives (47.5-5)*100/85=50.
        /// </summary>
        private decimal Bound(decimal val)
        {
            if (HasMaxMin)
            {
                if (val < m_MinVal)
                {
                    return 0M;
                }
                if (val > m_MaxVal)
                {
                    return 100;
                }
                return (val - m_MinVal)*100M/(m_MaxVal - m_MinVal);
            }
            return val;
        }

        /// <summary>
        /// Converts local to global progress, the inverse of Bound, without clamping.
        /// </summary>
        private decimal UnBound(decimal val)
        {
            if (HasMaxMin)
            {
                return val * (m_MaxVal - m_MinVal) / 100M + m_MinVal;
            }
            return val;
        }
    }
}
