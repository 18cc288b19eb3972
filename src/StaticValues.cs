/*
 * Translates a supplier identifier into a decimal-digit string through two fixed lookup tables,
 * one keyed by an int and one keyed by a string. Each method is a single switch over literal cases
 * with no fields or shared state, so calls are independent and can be made in any order. An
 * unmatched key never throws: both methods fall through to String.Empty, so callers must test for
 * an empty result rather than for null. Several keys in each table return the same string, so a
 * result cannot be mapped back to a single key. The tables are separate, so the same number can
 * give different results depending on which method is called.
 */
using System;

namespace DiagnoseFramework
{
    /// <summary>
    /// Holds only static methods with hard-coded tables, so there is nothing to construct or
    /// initialise before calling them.
    /// </summary>
    public static class StaticValues
    {
        /// <summary>
        /// Looks up an integer key and returns its mapped digit string. The keys come in blocks:
        /// 1–9, 16–25, 32–41, 48–57, 64–73, 80–89, 96–105, 112–121 and 128–137, then 144–174
        /// without gaps. Values between blocks, such as 10 through 15, have no case.
        /// </summary>
        public static string BMWSuppliersUDS(int supplierID)
        {
            // The key is an int compared against constant cases, so matching is exact. Zero,
            // negative values and anything above 174 skip every case and reach the empty return
            // below.
            switch (supplierID)
            {
                // Example: supplierID 1 returns "16". Both 2 and 20 return "19", one of several
                // repeated results in this table; 3 and 23 both give "31", and 9 and 48 both give
                // "167".
                case 1: return "16";
                case 2: return "19";
                case 3: return "31";
                case 4: return "55";
                case 5: return "85";
                case 6: return "71";
                case 7: return "89";
                case 8: return "135";
                case 9: return "167";
                // Case 16 is the only one that returns "0". That is still a match, distinct from
                // the empty string returned for an unknown key.
                case 16: return "0";
                case 17: return "7";
                case 18: return "1";
                case 19: return "11";
                case 20: return "19";
                case 21: return "27";
                case 22: return "39";
                case 23: return "31";
                case 24: return "45";
                case 25: return "65";
                case 32: return "5";
                case 33: return "91";
                case 34: return "3";
                case 35: return "25";
                case 36: return "49";
                case 37: return "39";
                case 38: return "59";
                case 39: return "75";
                case 40: return "113";
                case 41: return "179";
                case 48: return "167";
                case 49: return "187";
                case 50: return "59";
                case 51: return "81";
                case 52: return "73";
                case 53: return "93";
                case 54: return "117";
                // From this case on, every result is a four-digit string; the earlier cases return
                // one to three digits.
                case 55: return "2075";
                case 56: return "2061";
                case 57: return "2085";
                case 64: return "2105";
                case 65: return "2099";
                case 66: return "2117";
                case 67: return "2141";
                case 68: return "2161";
                case 69: return "2195";
                case 70: return "2318";
                case 71: return "2338";
                case 72: return "2331";
                case 73: return "2350";
                case 80: return "2362";
                case 81: return "2382";
                case 82: return "2395";
                case 83: return "2377";
                case 84: return "2384";
                case 85: return "2389";
                case 86: return "2403";
                case 87: return "2430";
                case 88: return "2452";
                case 89: return "2604";
                case 96: return "2629";
                case 97: return "2647";
                case 98: return "2663";
                case 99: return "2675";
                case 100: return "2646";
                case 101: return "2693";
                case 102: return "2845";
                case 103: return "2879";
                case 104: return "2889";
                case 105: return "2910";
                case 112: return "2958";
                case 113: return "3125";
                case 114: return "3147";
                case 115: return "3165";
                case 116: return "3180";
                case 117: return "3203";
                case 118: return "3239";
                case 119: return "3278";
                case 120: return "3298";
                case 121: return "3323";
                case 128: return "3343";
                case 129: return "3387";
                case 130: return "3422";
                case 131: return "3453";
                case 132: return "3473";
                case 133: return "3490";
                case 134: return "3527";
                case 135: return "3553";
                case 136: return "3608";
                case 137: return "3627";
                case 144: return "3645";
                case 145: return "3670";
                // Results mostly rise with the key, but not always: 146 gives "3699" and 147 gives
                // "3693", and 151 gives "3812" while 152 gives "3781". Code must not treat results
                // as sorted by key.
                case 146: return "3699";
                case 147: return "3693";
                case 148: return "3720";
                case 149: return "3754";
                case 150: return "3783";
                case 151: return "3812";
                case 152: return "3781";
                case 153: return "3805";
                case 154: return "3826";
                case 155: return "3846";
                case 156: return "3859";
                case 157: return "3891";
                case 158: return "4019";
                case 159: return "4037";
                case 160: return "4051";
                case 161: return "4066";
                case 162: return "4080";
                case 163: return "4103";
                case 164: return "4232";
                case 165: return "4255";
                case 166: return "4285";
                case 167: return "4280";
                case 168: return "4292";
                case 169: return "4305";
                case 170: return "4313";
                case 171: return "4344";
                case 172: return "4402";
                case 173: return "4439";
                case 174: return "4457";
            }
            // Reached for any key with no case, including the gaps between blocks. Every other
            // path returns a non-null literal, so String.Empty is the only not-found signal.
            return String.Empty;
        }

        /// <summary>
        /// Looks up a string key by exact, case-sensitive ordinal equality, as a C# switch on
        /// string does, and returns the mapped digit string. A null argument matches no case and
        /// reaches the empty return rather than throwing. No trimming or parsing is done, so "019"
        /// or " 19" do not match "19".
        /// </summary>
        public static string BMWSuppliers(string supplierID)
        {
            // C# rejects duplicate case labels, so each key appears once here and the order of the
            // cases, which is not sorted, has no effect on the result.
            switch (supplierID)
            {
                // This key holds literal parentheses and letters rather than only digits, so a
                // caller must pass exactly this text to get "5".
                case "(DWORD)4":
                    {
                        return "5";
                    }
                // Input "19" returns "19", while the int-keyed lookup returns "11" for 19. A
                // caller must pick the method that matches the form of its key.
                case "19":
                    {
                        return "19";
                    }
                case "13":
                    {
                        return "31";
                    }
                case "25":
                    {
                        return "55";
                    }
                case "16":
                    {
                        return "85";
                    }
                case "11":
                    {
                        return "71";
                    }
                case "27":
                    {
                        return "89";
                    }
                case "15":
                    {
                        return "135";
                    }
                case "21":
                    {
                        return "167";
                    }
                // Many inputs share a result: "16", "14" and "32" all return "85", so the result
                // does not identify a single input.
                case "14":
                    {
                        return "85";
                    }
                case "24":
                    {
                        return "5";
                    }
                case "33":
                    {
                        return "19";
                    }
                case "10":
                    {
                        return "31";
                    }
                case "23":
                    {
                        return "55";
                    }
                case "32":
                    {
                        return "85";
                    }
                case "18":
                    {
                        return "71";
                    }
                case "30":
                    {
                        return "89";
                    }
                case "12":
                    {
                        return "135";
                    }
                case "20":
                    {
                        return "167";
                    }
                // "31" returns "0", which is a valid match and must not be confused with the empty
                // not-found result.
                case "31":
                    {
                        return "0";
                    }
                case "22":
                    {
                        return "7";
                    }
                case "29":
                    {
                        return "1";
                    }
                case "17":
                    {
                        return "11";
                    }
                case "26":
                    {
                        return "19";
                    }
                case "28":
                    {
                        return "27";
                    }
                case "56":
                    {
                        return "39";
                    }
                case "57":
                    {
                        return "31";
                    }
                case "69":
                    {
                        return "2261";
                    }
                case "68":
                    {
                        return "2161";
                    }
                case "54":
                    {
                        return "5";
                    }
                case "64":
                    {
                        return "91";
                    }
                case "43":
                    {
                        return "3";
                    }
                case "51":
                    {
                        return "25";
                    }
                case "52":
                    {
                        return "49";
                    }
                case "39":
                    {
                        return "39";
                    }
                case "55":
                    {
                        return "59";
                    }
                case "40":
                    {
                        return "75";
                    }
                // "79" and "53" both return "2105", so duplicates occur among the four-digit
                // results as well as the short ones.
                case "79":
                    {
                        return "2105";
                    }
                case "42":
                    {
                        return "179";
                    }
                case "77":
                    {
                        return "167";
                    }
                case "44":
                    {
                        return "187";
                    }
                case "41":
                    {
                        return "59";
                    }
                case "67":
                    {
                        return "81";
                    }
                case "35":
                    {
                        return "73";
                    }
                case "45":
                    {
                        return "93";
                    }
                case "46":
                    {
                        return "117";
                    }
                case "71":
                    {
                        return "2075";
                    }
                case "74":
                    {
                        return "2061";
                    }
                case "60":
                    {
                        return "2085";
                    }
                case "53":
                    {
                        return "2105";
                    }
                case "87":
                    {
                        return "2099";
                    }
                case "66":
                    {
                        return "2117";
                    }
                case "78":
                    {
                        return "2141";
                    }
                case "49":
                    {
                        return "2161";
                    }
                case "65":
                    {
                        return "2195";
                    }
                case "75":
                    {
                        return "2318";
                    }
                case "50":
                    {
                        return "2338";
                    }
                case "38":
                    {
                        return "2331";
                    }
                case "62":
                    {
                        return "2350";
                    }
                case "63":
                    {
                        return "2362";
                    }
                case "83":
                    {
                        return "2382";
                    }
                case "36":
                    {
                        return "2395";
                    }
                case "58":
                    {
                        return "2377";
                    }
                case "59":
                    {
                        return "2384";
                    }
                case "72":
                    {
                        return "2389";
                    }
                case "73":
                    {
                        return "2403";
                    }
                case "89":
                    {
                        return "2430";
                    }
                case "76":
                    {
                        return "2452";
                    }
                // Apart from the one text key, the keys are two-digit strings from "10" to "89".
                // Not every number in that range has a case: "34", "37" and "47", for example,
                // reach the empty return.
                case "86":
                    {
                        return "2323";
                    }
            }
            // Reached for null, unknown or differently formatted keys. As in the int-keyed lookup,
            // String.Empty is the only not-found result and null is never returned.
            return String.Empty;
        }
    }
}
