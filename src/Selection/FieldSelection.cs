/*
 * Holds a set of stored field values together with a bitmask of DirtyFlags. For each flag it
 * returns the stored value unless that flag has been set. SetFlag and ClearFlags maintain the
 * mask, and IsFlagSet tests it. GetValueFor combines the two: a set flag suppresses the stored
 * value, so the caller gets null and must supply its own. Values are reached through nested
 * objects, so a lookup also returns null when an intermediate object is missing. The three XML
 * string fields are plain holders that the methods here do not read.
 */
namespace Selection
{
    using System;
    using bng;
    using cax;

    internal class FieldSelection
    {
        /// <summary>
        /// Filled by the constructor, but GetValueFor still checks it because the field is internal
        /// and can be set to null from outside.
        /// </summary>
        internal FieldValues Values;
        internal string Name;
        internal string Description;
        internal string Format;
        /// <summary>
        /// Bitmask built by ORing in DirtyFlags values cast to long; zero means no flag is set.
        /// </summary>
        private long flags;

        internal string ShapeXml;
        internal string EffectXml;
        internal string SceneXml;

        /// <summary>
        /// The stored values under the name the XML export checks before it asks for an override.
        /// </summary>
        internal FieldValues Settings
        {
            get { return this.Values; }
        }

        internal FieldSelection()
        {
            if (this.Values == null)
            {
                this.Values = new FieldValues();
            }
        }

        internal bool IsFlagSet(DirtyFlags flag)
        {
            // True when any bit of flag is present, so passing a combination of flags tests
            // whether at least one of them is set.
            return ((this.flags & (long)flag) != 0L);
        }

        internal void SetFlag(DirtyFlags flag)
        {
            // OR leaves the other set bits untouched, so setting the same flag twice has no
            // further effect.
            this.flags |= (long)flag;
        }

        internal void ClearFlags()
        {
            // Resets every flag at once; no method here clears a single flag.
            this.flags = 0L;
        }

        internal string GetValueFor(DirtyFlags flag)
        {
            // With no values object, every flag yields null.
            if (this.Values == null)
            {
                return null;
            }
            switch (flag)
            {
                // Worked trace: after ClearFlags and then SetFlag(Title), GetValueFor(Title)
                // breaks out and returns null. GetValueFor(LastName) still returns
                // Values.LastName, which may itself be null.
                case DirtyFlags.LastName:
                    if (this.IsFlagSet(DirtyFlags.LastName))
                    {
                        break;
                    }
                    return this.Values.LastName;

                // The six name cases, LastName through Nickname, read fields directly on Values,
                // so they need no null check beyond the one at the top.
                case DirtyFlags.Title:
                    if (this.IsFlagSet(DirtyFlags.Title))
                    {
                        break;
                    }
                    return this.Values.Title;

                case DirtyFlags.FirstName:
                    if (this.IsFlagSet(DirtyFlags.FirstName))
                    {
                        break;
                    }
                    return this.Values.FirstName;

                case DirtyFlags.MiddleName:
                    if (this.IsFlagSet(DirtyFlags.MiddleName))
                    {
                        break;
                    }
                    return this.Values.MiddleName;

                case DirtyFlags.Suffix:
                    if (this.IsFlagSet(DirtyFlags.Suffix))
                    {
                        break;
                    }
                    return this.Values.Suffix;

                case DirtyFlags.Nickname:
                    if (this.IsFlagSet(DirtyFlags.Nickname))
                    {
                        break;
                    }
                    return this.Values.Nickname;

                // From here on, each company case needs Values.Company to be non-null. A missing
                // object gives null in the same way a set flag does.
                case DirtyFlags.CompanyName:
                    if ((this.Values.Company != null) && !this.IsFlagSet(DirtyFlags.CompanyName))
                    {
                        return this.Values.Company.Name;
                    }
                    break;

                // Country, city, region and street come from Company.Address. If either Company or
                // Address is null, all four return null.
                case DirtyFlags.CompanyCountry:
                    if (((this.Values.Company != null) && (this.Values.Company.Address != null)) && !this.IsFlagSet(DirtyFlags.CompanyCountry))
                    {
                        return this.Values.Company.Address.Country;
                    }
                    break;

                case DirtyFlags.CompanyCity:
                    if (((this.Values.Company != null) && (this.Values.Company.Address != null)) && !this.IsFlagSet(DirtyFlags.CompanyCity))
                    {
                        return this.Values.Company.Address.City;
                    }
                    break;

                case DirtyFlags.CompanyRegion:
                    if (((this.Values.Company != null) && (this.Values.Company.Address != null)) && !this.IsFlagSet(DirtyFlags.CompanyRegion))
                    {
                        return this.Values.Company.Address.Region;
                    }
                    break;

                case DirtyFlags.CompanyStreet:
                    if (((this.Values.Company != null) && (this.Values.Company.Address != null)) && !this.IsFlagSet(DirtyFlags.CompanyStreet))
                    {
                        return this.Values.Company.Address.Street;
                    }
                    break;

                // The home cases need both Values.Details and Details.Home. If either is missing,
                // every home field returns null whatever the flags hold.
                case DirtyFlags.HomePostalCode:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomePostalCode))
                    {
                        return this.Values.Details.Home.PostalCode;
                    }
                    break;

                case DirtyFlags.HomeLongitude:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeLongitude))
                    {
                        return this.Values.Details.Home.Longitude;
                    }
                    break;

                // Each home case tests only its own flag. Setting HomeCity, for example, still
                // leaves HomeStreet returning its stored value.
                case DirtyFlags.HomeCity:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeCity))
                    {
                        return this.Values.Details.Home.City;
                    }
                    break;

                case DirtyFlags.HomeRegion:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeRegion))
                    {
                        return this.Values.Details.Home.Region;
                    }
                    break;

                case DirtyFlags.HomeEmail:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeEmail))
                    {
                        return this.Values.Details.Home.Email;
                    }
                    break;

                case DirtyFlags.HomeCategories:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeCategories))
                    {
                        return this.Values.Details.Home.Categories;
                    }
                    break;

                case DirtyFlags.HomeFax:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeFax))
                    {
                        return this.Values.Details.Home.Fax;
                    }
                    break;

                case DirtyFlags.HomeTimeZone:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeTimeZone))
                    {
                        return this.Values.Details.Home.TimeZone;
                    }
                    break;

                case DirtyFlags.HomeLabel:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeLabel))
                    {
                        return this.Values.Details.Home.Label;
                    }
                    break;

                case DirtyFlags.HomeCountry:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeCountry))
                    {
                        return this.Values.Details.Home.Country;
                    }
                    break;

                case DirtyFlags.HomeMobile:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeMobile))
                    {
                        return this.Values.Details.Home.Mobile;
                    }
                    break;

                case DirtyFlags.HomeWebPage:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeWebPage))
                    {
                        return this.Values.Details.Home.WebPage;
                    }
                    break;

                case DirtyFlags.HomeLatitude:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeLatitude))
                    {
                        return this.Values.Details.Home.Latitude;
                    }
                    break;

                case DirtyFlags.HomePhone:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomePhone))
                    {
                        return this.Values.Details.Home.Phone;
                    }
                    break;

                case DirtyFlags.HomeNote:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeNote))
                    {
                        return this.Values.Details.Home.Note;
                    }
                    break;

                case DirtyFlags.HomeStreet:
                    if (((this.Values.Details != null) && (this.Values.Details.Home != null)) && !this.IsFlagSet(DirtyFlags.HomeStreet))
                    {
                        return this.Values.Details.Home.Street;
                    }
                    break;

                // Office and the cases after it read directly from Values.Details, so only Details
                // has to be present.
                case DirtyFlags.Office:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Office))
                    {
                        return this.Values.Details.Office;
                    }
                    break;

                case DirtyFlags.Email:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Email))
                    {
                        return this.Values.Details.Email;
                    }
                    break;

                case DirtyFlags.Mobile:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Mobile))
                    {
                        return this.Values.Details.Mobile;
                    }
                    break;

                case DirtyFlags.Birthday:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Birthday))
                    {
                        return this.Values.Details.Birthday;
                    }
                    break;

                case DirtyFlags.Anniversary:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Anniversary))
                    {
                        return this.Values.Details.Anniversary;
                    }
                    break;

                case DirtyFlags.Notes:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Notes))
                    {
                        return this.Values.Details.Notes;
                    }
                    break;

                case DirtyFlags.JobTitle:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.JobTitle))
                    {
                        return this.Values.Details.JobTitle;
                    }
                    break;

                case DirtyFlags.Manager:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Manager))
                    {
                        return this.Values.Details.Manager;
                    }
                    break;

                case DirtyFlags.Pager:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Pager))
                    {
                        return this.Values.Details.Pager;
                    }
                    break;

                case DirtyFlags.Department:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Department))
                    {
                        return this.Values.Details.Department;
                    }
                    break;

                case DirtyFlags.Fax:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Fax))
                    {
                        return this.Values.Details.Fax;
                    }
                    break;

                case DirtyFlags.Assistant:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Assistant))
                    {
                        return this.Values.Details.Assistant;
                    }
                    break;

                case DirtyFlags.WebPage:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.WebPage))
                    {
                        return this.Values.Details.WebPage;
                    }
                    break;

                case DirtyFlags.Spouse:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Spouse))
                    {
                        return this.Values.Details.Spouse;
                    }
                    break;

                case DirtyFlags.Phone:
                    if ((this.Values.Details != null) && !this.IsFlagSet(DirtyFlags.Phone))
                    {
                        return this.Values.Details.Phone;
                    }
                    break;

                // A flag with no case, including a combined flag value that matches no single
                // case, falls through to null.
                default:
                    break;
            }
            // Shared exit for set flags, missing intermediate objects and unhandled flags. Callers
            // cannot tell any of these apart from a stored null.
            return null;
        }
    }
}
