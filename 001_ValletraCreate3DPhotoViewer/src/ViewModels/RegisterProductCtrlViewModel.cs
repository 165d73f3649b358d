/*
 * Backs a product registration form. It holds the entered e-mail and name fields and builds a
 * sorted country list from a separator-delimited resource string. On the register command it
 * checks connectivity and empty fields, maps the chosen location to a two-letter code through the
 * system's cultures, and sends the data with UtilityFunctions.RegisterProduct. The per-field error
 * flags and IsRegisterSuccess drive the view. ErrorTip and IsFieldNotCorrect are computed from
 * those flags and are refreshed only when a failed registration is recorded. The register button
 * is enabled only after a field has been focused and the privacy policy accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography;

using Valletra.Create3DPhotoViewer.Commands;
using Valletra.Create3DPhotoViewer.Utils;
using Valletra.Create3DPhotoViewer.Controller;
using Valletra.Create3DPhotoViewer.Models;
using Valletra.Create3DPhotoViewer.Properties;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class RegisterProductCtrlViewModel : BaseViewModel
    {
        #region vars
        /// <summary>
        /// Delimiter between entries in the country resource string; both parsers trim it from the
        /// ends before splitting.
        /// </summary>
        private const char _SeparationMark = '|';

        private string _MailAddress = String.Empty;

        private string _FirstName = String.Empty;

        private string _LastName = String.Empty;

		private DelegateCommand _PrivacyPolicyCommand;

        private DelegateCommand _RegisterCommand;

        private ObservableCollection<string> _CountryRegionItems;

        private bool _IsMailNotCorrect;

        private bool _IsFirstNameNotCorrect;

        private bool _IsLastNameNotCorrect;

        private bool _IsRegisterSuccess;

        public string _RegisterLocation = String.Empty;

        private bool _EnableRegister;

		private bool _AcceptPolicy;

		#endregion

		public RegisterProductCtrlViewModel(IApplicationController ac)
        {
            _AppController = ac;
        }

        #region public funs

        /// <summary>
        /// Sets only the raw flag; EnableRegister still reads false until AcceptPolicy is also
        /// true.
        /// </summary>
        public void OnRegisterFieldsFocused()
        {
            EnableRegister = true;
        }
		
		#endregion

        #region Commands

        public ICommand PrivacyPolicyCommand
        {
            get
            {
				if (_PrivacyPolicyCommand == null)
                {
                    _PrivacyPolicyCommand = new DelegateCommand(NavigatePrivacyPolicy);
                }
                return _PrivacyPolicyCommand;
            }
        }

        public ICommand RegisterCommand
        {
            get
            {
                if (_RegisterCommand == null)
                {
                    _RegisterCommand = new DelegateCommand(DoRegistration);
                }
                return _RegisterCommand;
            }
        }
        #endregion
        #region Model properties

        public ObservableCollection<string> CountryRegionItems
        {
            get
            {
                // Built once on first read and then reused, so later changes to the resource
                // string are not picked up.
                if (_CountryRegionItems == null)
                {
                    _CountryRegionItems = new ObservableCollection<string>();
                    String countries = Resources.RegisterCtrl_CountryRegionItems;
                    countries = countries.TrimStart(_SeparationMark);
                    countries = countries.TrimEnd(_SeparationMark);
                    List<string> cs = new List<string>();
                    int index = countries.IndexOf(_SeparationMark);
                    // Example: "|A|B|C|" trims to "A|B|C"; the loop adds "A" and "B", then finds
                    // no separator and exits, and the remainder "C" is added after it. A separator
                    // at position 0, as after two adjacent separators, also ends the loop, and the
                    // rest is added as one entry.
                    while (index > 0)
                    {
                        cs.Add(countries.Substring(0, index));
                        countries = countries.Substring(index + 1);
                        index = countries.IndexOf(_SeparationMark);
                    }
                    if (!String.IsNullOrEmpty(countries))
                    {
                        cs.Add(countries);
                    }

					// alphabetic sort
					cs.Sort();
					// The list is sorted here with the default string comparison, so its order
					// differs from the raw resource order that RegisterLocation indexes into.
					for (int i = 0; i < cs.Count; i++)
					{
						_CountryRegionItems.Add(cs[i]);
					}
                }
                return _CountryRegionItems;
            }
        }

        /// <summary>
        /// Connectivity takes priority over field errors. Otherwise the flagged field names are
        /// joined with ", " in the order e-mail, first name, last name: two or more names pick the
        /// plural format, one name the singular. With no flag set, the singular format gets an
        /// empty field name.
        /// </summary>
        public string ErrorTip
        {
            get
            {
                if (IsInternetNotConnected)
                {
                    return Resources.RegisterCtrl_NoInternetConnection;
                }
                
                string errorField = string.Empty;

                if (IsMailNotCorrect)
                {
                    errorField = Resources.RegisterCtrl_EmailLowercase;
                }
                if (IsFirstNameNotCorrect)
                {
                    errorField = String.IsNullOrEmpty(errorField) ? Resources.RegisterCtrl_FirstNameLowercase : errorField + ", " + Resources.RegisterCtrl_FirstNameLowercase;
                }
                if (IsLastNameNotCorrect)
                {
                    errorField = String.IsNullOrEmpty(errorField) ? Resources.RegisterCtrl_LastNameLowercase : errorField + ", " + Resources.RegisterCtrl_LastNameLowercase;
                }
                if (errorField.Contains(','))
                {
                    return String.Format(Resources.RegisterCtrl_FieldsError, errorField);
                }
                return String.Format(Resources.RegisterCtrl_FieldError, errorField);
            }
        }

        //Do not change this name. It is used in Binding.
        public bool IsFieldNotCorrect
        {
            get
            {
                // Read by the view through a change notification raised only from the
                // IsRegisterSuccess setter, since this property has no setter of its own.
                return (IsMailNotCorrect || IsFirstNameNotCorrect || IsLastNameNotCorrect || IsInternetNotConnected);
            }
        }

        public bool IsMailNotCorrect
        {
            get
            {
                return _IsMailNotCorrect;
            }
            set
            {
                _IsMailNotCorrect = value;
                RaisePropertyChanged("IsMailNotCorrect");
            }
        }

        public bool IsFirstNameNotCorrect
        {
            get
            {
                return _IsFirstNameNotCorrect;
            }
            set
            {
                _IsFirstNameNotCorrect = value;
                RaisePropertyChanged("IsFirstNameNotCorrect");
            }
        }

        public bool IsLastNameNotCorrect
        {
            get
            {
                return _IsLastNameNotCorrect;
            }
            set
            {
                _IsLastNameNotCorrect = value;
                RaisePropertyChanged("IsLastNameNotCorrect");
            }
        }

        /// <summary>
        /// Evaluated on every read through UtilityFunctions.IsOnlineAvailable, so its value is not
        /// cached.
        /// </summary>
        public bool IsInternetNotConnected
        {
            get
            {
                return !UtilityFunctions.IsOnlineAvailable();
            }
        }

        //Do not change this name. It is used in Binding.
        public bool IsRegisterSuccess
        {
            get
            {
                return _IsRegisterSuccess;
            }
            set
            {
                _IsRegisterSuccess = value;
                RaisePropertyChanged("IsRegisterSuccess");
                //It should be updated only when it fails to register.
                if (!_IsRegisterSuccess)
                {
                    // ErrorTip and IsFieldNotCorrect are computed and have no notifying setters,
                    // so the view learns of new error flags only through these two notifications.
                    RaisePropertyChanged("IsFieldNotCorrect");
                    RaisePropertyChanged("ErrorTip");
                }
            }
        }

        public bool EnableRegister
        {
            get
            {
                // The value depends on both the focus flag and AcceptPolicy, which is why the
                // AcceptPolicy setter also raises EnableRegister.
                return (_EnableRegister && AcceptPolicy);
            }
            set
            {
                _EnableRegister = value;
                RaisePropertyChanged("EnableRegister");
            }
        }

		public bool AcceptPolicy
		{
			get
			{
				return _AcceptPolicy;
			}
			set
			{
				_AcceptPolicy = value;
				RaisePropertyChanged("AcceptPolicy");
				RaisePropertyChanged("EnableRegister");
			}
		}
		public string MailAddress
        {
            get
            {
                return _MailAddress;
            }
            set
            {
                _MailAddress = value;
                RaisePropertyChanged("MailAddress");
            }
        }

        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                _FirstName = value;
                RaisePropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                _LastName = value;
                RaisePropertyChanged("LastName");
            }
        }

        public string RegisterLocation
        {
            get
            {
                // The computed location is cached only when it is not empty; for a build language
                // with no case, the list is parsed again on every read. The setter raises no
                // change notification.
                if (string.IsNullOrEmpty(_RegisterLocation))
                {
                    string loc = string.Empty;
                    List<string> countries = new List<string>();
                    // ParseCountryString keeps the resource order unsorted, so the fixed indices
                    // below refer to positions in the raw string. Reordering or shortening that
                    // string changes the selected entry, and an index past the end throws
                    // ArgumentOutOfRangeException.
                    ParseCountryString(countries);

                    switch (UtilityFunctions.BuildLang)
                    {
                        case "ENU":
                            loc = countries[0];//United State
                            break;
                        case "JPN":
                            loc = countries[12];//Japan
                            break;
                        case "DEU":
                            loc = countries[33];//Germany
                            break;
                        case "ESN":
                            loc = countries[14];//Spain
                            break;
                        case "FRA":
                            loc = countries[40];//France
                            break;
                        case "NLD":
                            loc = countries[37];//Netherlands
                            break;
                        case "PTB":
                            loc = countries[39];//Portugal
                            break;
                        case "ITA":
                            loc = countries[32];//Italy
                            break;
                        default:
                            loc = string.Empty;
                            break;
                    }
                    _RegisterLocation = loc;
                }
                return _RegisterLocation;
            }
            set
            {
                _RegisterLocation = value;
            }
        }
        #endregion

        #region private funs
        private void NavigatePrivacyPolicy()
        {
            System.Diagnostics.Process.Start(UtilityFunctions.ComposeRedirectURL(_AppController.EnteredProductKey, UtilityFunctions.RedirectType.PrivacyPolicy));
        }

        /// <summary>
        /// Setting IsRegisterSuccess is always the last step on each path, so its failure
        /// notifications see the error flags already updated.
        /// </summary>
        private void DoRegistration()
        {
            // With no connection, the field flags are left as they were and ErrorTip shows the
            // connection message, which takes priority.
            if (IsInternetNotConnected)
            {
                IsRegisterSuccess = false;
                return;
            }
            
            // All three flags are set before the test, so every empty field is reported at once
            // rather than only the first.
            IsFirstNameNotCorrect = string.IsNullOrEmpty(FirstName);
            IsLastNameNotCorrect = string.IsNullOrEmpty(LastName);
            IsMailNotCorrect = string.IsNullOrEmpty(MailAddress);
            if (IsFirstNameNotCorrect || IsLastNameNotCorrect || IsMailNotCorrect)
            {
                IsRegisterSuccess = false;
                return;
            }

            // This default is kept when no culture matches, including when RegisterLocation is
            // empty because the build language has no case.
            string countryCode = "US";
            // Takes the last two characters of the name of the last culture whose display name
            // names the location as a whole country after the language, as in "Spanish (Spain)";
            // an empty location matches none.
            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                string[] nameParts = ci.DisplayName.Split(new string[] { " (", ", ", ")" }, StringSplitOptions.RemoveEmptyEntries);
                if (Array.IndexOf(nameParts, RegisterLocation) > 0 && ci.Name.Length >= 2)
                {
                    countryCode = ci.Name.Substring(ci.Name.Length - 2);
                }
            }
            UtilityFunctions.RegisterResult result = UtilityFunctions.RegisterProduct(MailAddress, FirstName, LastName, countryCode);

            // Only the e-mail flag is updated from the server result; the name flags keep the
            // values from the empty-field check, which are false at this point.
            IsMailNotCorrect = ((result == UtilityFunctions.RegisterResult.EmailRequired) || (result == UtilityFunctions.RegisterResult.InvalidEmail)) ;

            IsRegisterSuccess = (result == UtilityFunctions.RegisterResult.OK);
        }

        /// <summary>
        /// Same splitting as CountryRegionItems but without sorting, and into a caller-supplied
        /// list that is cleared first.
        /// </summary>
        private void ParseCountryString(List<string> countryList)
        {
            String countries = Resources.RegisterCtrl_CountryRegionItems;
            countries = countries.TrimStart(_SeparationMark);
            countries = countries.TrimEnd(_SeparationMark);
            countryList.Clear();
            int index = countries.IndexOf(_SeparationMark);
            while (index > 0)
            {
                countryList.Add(countries.Substring(0, index));
                countries = countries.Substring(index + 1);
                index = countries.IndexOf(_SeparationMark);
            }
            if (!String.IsNullOrEmpty(countries))
            {
                countryList.Add(countries);
            }
        }

        #endregion
    }
}
