/*
 * Holds a list of error and warning log items, reports whether any is an error or a warning, and
 * writes them into a ListView or measures their widest text. An item counts as a warning whenever
 * IsError is false. Every method works on the one list the constructor creates, which the Values
 * setter may replace.
 */
using Muxer.Mom;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Muxer.Mom
{
    public class ErrorWarningList
    {
        List<ErrorWarningLogItem> mValues;
        public List<ErrorWarningLogItem> Values
        {
            get
            {
                return mValues;
            }

            set
            {
                mValues = value;
            }
        }

        public void Add(ErrorWarningLogItem eow)
        {
            Values.Add(eow);
        }

        public Boolean HaveError()
        {
            foreach (ErrorWarningLogItem eow in Values)
            {
                if (eow.IsError == true)
                {
                    return true;
                }
            }
            return false;
        }

        public Boolean HasWarning()
        {
            foreach (ErrorWarningLogItem eow in Values)
            {
                if (eow.IsError == false)
                {
                    return true;
                }
            }
            return false;
        }

        public Boolean HasError()
        {
            return this.HaveError();
        }

        public Boolean IsInList(Type type)
        {
            foreach (ErrorWarningLogItem eow in Values)
            {
                // Compares exact runtime types, so an item whose type is a subclass of type does
                // not match.
                if (eow.GetType() == type)
                {
                    return true;
                }
            }
            return false;
        }

        public void AddToLog(ListView lw)
        {
            foreach (ErrorWarningLogItem eow in mValues)
            {
                // The item's Type is cast to an integer and used as the image index into the
                // ListView's image list.
                lw.Items.Add(eow.GetText(), (Int32)eow.Type);
            }
        }

        public Int32 TextWidts(Graphics gr, Font fn)
        {
            Int32 mex = 0;
            Int32 tex;
            foreach (ErrorWarningLogItem eow in mValues)
            {
                // Adds 20 pixels of padding to each measured width; with an empty list the result
                // stays 0.
                tex = (int)gr.MeasureString(eow.GetText(), fn).Width + 20;
                if (tex > mex)
                {
                    mex = tex;
                }
            }
            return mex;
        }

        public ErrorWarningList()
        {
            mValues = new List<ErrorWarningLogItem>();
        }
    }
}
