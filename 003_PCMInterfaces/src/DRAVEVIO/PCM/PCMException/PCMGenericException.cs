/*
 * Carries an error report for the user as three separate texts (what happened, how the user is
 * affected and what the user can do), together with a Windows Forms message box icon and an
 * optional inner exception. The base message is always empty, so these texts are read only through
 * the properties.
 */
using System;
using System.Windows.Forms;

namespace DRAVEVIO.PCM.PCMException
{
    public class PCMGenericException : ApplicationException
    {
        string m_whatHappened;
        string m_howUserAffected;
        string m_whatUserCanDo;
        /// <summary>
        /// Exclamation is only an initializer; the single constructor always overwrites it with the
        /// icon passed in.
        /// </summary>
        MessageBoxIcon m_icon = MessageBoxIcon.Exclamation;

        public PCMGenericException(string whatHappened, string howUserAffected, string whatUserCanDo, MessageBoxIcon icon, Exception innerException)
            : base("", innerException)
        {
            m_whatHappened = whatHappened;
            m_howUserAffected = howUserAffected;
            m_whatUserCanDo = whatUserCanDo;
            m_icon = icon;
        }

        public string WhatHappened
        {
            get { return m_whatHappened; }
        }
        public string HowUserAffected
        {
            get { return m_howUserAffected; }
        }
        public string WhatUserCanDo
        {
            get { return m_whatUserCanDo; }
        }

        public MessageBoxIcon Icon
        {
            get { return m_icon; }
        }
    }
}
