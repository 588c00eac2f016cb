using System;

namespace ScanningFramework
{
    /*
     * A ConfigValidator attribute is designed to attached to class member fields
     * annotated with ConfgSetting attributes to indicate string validation based
     * upon a predefined data type rule checking mechanism.  The GUI then uses this
     * information to validated the users entry, and the message if validation fails.
     */
    [AttributeUsage(AttributeTargets.Field)]
    public class ConfigValidator : Attribute
    {

        // enumerated validator types
        public enum ValidatorType : int
        {
            Regex = 1,
            Keywords = 3
        };

        // error message to popup of validation fails
        private String errorMessage;

        // pattern to check against
        private String matchPattern;

        // type of validator to be used
        private ValidatorType vtype;

        // base constructor
        public ConfigValidator(ValidatorType vtype, String matchPattern, String errorMessage)
        {
            this.vtype = vtype;
            this.errorMessage = errorMessage;
            this.matchPattern = matchPattern;
        }

        // setter/getter methods

        public string ErrorMessage
        {
            get { return errorMessage; }
        }

        public ValidatorType VType
        {
            get { return vtype; }
        }

        public string MatchPattern
        {
            get { return matchPattern; }
        }

        // method for validation
        public bool isValid(String value)
        {
            // Any failure, including an invalid regex or a null value, leaves this at false, so an
            // unusable rule rejects every input.
            bool rval = false;

            switch (this.vtype)
            {
                case (ValidatorType.Regex):
                    try
                    {
                        // attempt a regular expression match against the default rules //
                        System.Text.RegularExpressions.Regex rule =
                            new System.Text.RegularExpressions.Regex(this.matchPattern);
                        // IsMatch is not anchored, so a pattern matches anywhere in the value. Use
                        // ^ and $ to require the whole entry to match.
                        if (rule.IsMatch(value))
                            rval = true;
                    }
                    catch { }

                    break;

                case (ValidatorType.Keywords):
                    try
                    {
                        // just simply check to see if the value is in the predefined semi-colon delimited list
                        string[] toks = this.matchPattern.Split(';');
                        foreach (string tok in toks)
                        {
                            if (tok.Equals(value))
                            {
                                rval = true;
                                break;
                            }
                        }


                    }
                    catch { }
                    break;


                default:
                    break;

            }   // end switch


            return rval;

        }   // end isValid()

    }   // end class
}
