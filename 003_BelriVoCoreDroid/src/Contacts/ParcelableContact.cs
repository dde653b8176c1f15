/*
 * Carries a picked contact's display name, email addresses and phone numbers inside an Intent as
 * an Android Parcelable. WriteToParcel writes the three values in a fixed order. The CREATOR
 * exported to Java reads them back in the same order, so the two must be changed together.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Runtime;

using BelriVo.Core.Droid.Utility;

namespace BelriVo.Core.Droid.Contacts
{
    public class ParcelableContact : Java.Lang.Object, IParcelable
    {
        public string DisplayName { get; set; }
        public string[] MailAddresses { get; internal set; }
        public string[] PhoneNumbers { get; internal set; }

        public ParcelableContact(string displayName, string[] mailAddresses, string[] phoneNumbers)
        {
            DisplayName = displayName;
            MailAddresses = mailAddresses;
            PhoneNumbers = phoneNumbers;
        }

        public int DescribeContents()
        {
            // Zero declares that the parcel contains no file descriptors.
            return 0;
        }
        public void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags)
        {
            dest.WriteString(DisplayName);
            dest.WriteStringArray(MailAddresses);
            dest.WriteStringArray(PhoneNumbers);
        }

        /// <summary>
        /// ExportField publishes the returned creator as the static CREATOR field that Android
        /// looks up when unparceling.
        /// </summary>
        [Java.Interop.ExportField("CREATOR")]
        public static IParcelableCreator GetCreator()
        {
            return new ContactParcelableCreator();
        }

        private class ContactParcelableCreator : Java.Lang.Object, IParcelableCreator
        {
            Java.Lang.Object IParcelableCreator.CreateFromParcel(Parcel source)
            {
                var displayName = source.ReadString();
                // CreateStringArray mirrors WriteStringArray, so a null array written above is
                // read back as null.
                var mailAddresses = source.CreateStringArray();
                var phoneNumbers = source.CreateStringArray();

                return new ParcelableContact(displayName, mailAddresses, phoneNumbers);
            }

            Java.Lang.Object[] IParcelableCreator.NewArray(int size)
            {
                return new Java.Lang.Object[size];
            }
        }
    }
}
