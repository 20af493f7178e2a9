using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace FrameWork
{
    /// <summary>
    /// Maps Windows locale identifiers to code pages through a fixed table filled once in the
    /// static constructor.
    /// </summary>
    public class LCID
    {
        /// <summary>
        /// Written only by the static constructor; GetCP only reads it afterwards.
        /// </summary>
        private static Dictionary<Int32, Int32> g_dctLCID2CP = new Dictionary<int, int>();
        private const String TAG = "LCID";

        static LCID()
        {
            // If any Add throws on a repeated key, type initialization fails and every later use
            // of LCID throws TypeInitializationException.
            InitLCID(g_dctLCID2CP);
        }

        /// <summary>
        /// Returns 0 both for an unknown LCID and for an entry stored as 0, so callers cannot tell
        /// the two apart.
        /// </summary>
        public static Int32 GetCP(Int32 _lcid)
        {
            Int32 cp = 0;
            if (!g_dctLCID2CP.TryGetValue(_lcid, out cp))
            {
                return 0;
            }

            return cp;
        }

        /// <summary>
        /// CodePage 獲得
        /// </summary>
        public static Encoding GetEncoding(System.Globalization.CultureInfo _cult)
        {
            // Looks up by the culture's numeric LCID only; cultures with the same LCID share the
            // same result.
            int cp = GetCP(_cult.LCID);

            // 0 means the table names no code page, as for the entries noted UTF-8. The caller
            // gets null and must choose an encoding itself.
            if (cp == 0)
            {
                return null;
            }

            try
            {
                // Encoding.GetEncoding throws for a code page the runtime cannot supply. The
                // exception is caught below rather than passed to the caller.
                return Encoding.GetEncoding(cp);
            }
            catch (Exception ex)
            {
                Logger.Error(TAG, "{0}", ex);

                // Only 1252 has a fallback; a failure for any other code page is logged and ends
                // in null.
                if (cp == 1252)
                {
                    return Dummy1252.Instance;
                }
            }

            // Reached only when GetEncoding threw for a code page other than 1252.
            return null;
        }

        #region private;

        /// <summary>
        /// Each key may appear only once, because Dictionary.Add throws on a repeat. The trailing
        /// comments list tag, region, encoding name and language. A value of 0 makes GetEncoding
        /// return null for that locale.
        /// </summary>
        private static void InitLCID(Dictionary<Int32, Int32> _dct)
        {
            _dct.Add(1078, 1252);  //afr        ZA     Windows-1252    Afrikaans                                   
            _dct.Add(1052, 1250);  //sq        AL     Windows-1250    Albanian                                    
            // 00 is the int 0, the table's marker for no code page.
            _dct.Add(1118, 00);  //am        ET     UTF-8           Amharic                                     
            _dct.Add(5121, 1256);  //ar-DZ     DZ     Windows-1256    Arabic Algeria                              
            _dct.Add(15361, 1256);  //ar-BH     BH     Windows-1256    Arabic Bahrain                              
            _dct.Add(3073, 1256);  //ar-EG     EG     Windows-1256    Arabic Egypt                                
            _dct.Add(2049, 1256);  //ar-IQ     IQ     Windows-1256    Arabic Iraq                                 
            _dct.Add(11265, 1256);  //ar-JO     JO     Windows-1256    Arabic Jordan                               
            _dct.Add(13313, 1256);  //ar-KW     KW     Windows-1256    Arabic Kuwait                               
            _dct.Add(12289, 1256);  //ar-LB     LB     Windows-1256    Arabic Lebanon                              
            _dct.Add(4097, 1256);  //ar-LY     LY     Windows-1256    Arabic Libya                                
            _dct.Add(6145, 1256);  //ar-MA     MA     Windows-1256    Arabic Morocco                              
            _dct.Add(8193, 1256);  //ar-OM     OM     Windows-1256    Arabic Oman                                 
            _dct.Add(16385, 1256);  //ar-QA     QA     Windows-1256    Arabic Qatar                                
            _dct.Add(1025, 1256);  //ar-SA     SA     Windows-1256    Arabic Saudi Arabia                         
            _dct.Add(10241, 1256);  //ar-SY     SY     Windows-1256    Arabic Syria                                
            _dct.Add(7169, 1256);  //ar-TN     TN     Windows-1256    Arabic Tunisia                              
            _dct.Add(14337, 1256);  //ar-AE     AE     Windows-1256    Arabic U.A.E.                               
            _dct.Add(9217, 1256);  //ar-YE     YE     Windows-1256    Arabic Yemen                                
            _dct.Add(1067, 00);  //hy        AM     UTF-8           Armenian                                    
            _dct.Add(1101, 00);  //as        IN     UTF-8           Assamese                                    
            _dct.Add(2092, 1251);  //az-AZ-Cyrl        Windows-1251    Azeri Cyrillic                              
            _dct.Add(1068, 1254);  //az-AZ-Latn        Windows-1254    Azeri Latin                                 
            _dct.Add(1069, 1252);  //eu        ES     Windows-1252    Basque                                      
            _dct.Add(1059, 1251);  //be        BY     Windows-1251    Belarusian                                  
            _dct.Add(2117, 00);  //bn-BD     BD     UTF-8           Bengali Bangladesh                          
            _dct.Add(1093, 00);  //bn-IN     IN     UTF-8           Bengali India                               
            _dct.Add(5146, 00);  //bs        BA     UTF-8           Bosnian Cyrillic                            
            _dct.Add(1026, 1251);  //bg        BG     Windows-1251    Bulgarian                                   
            _dct.Add(1109, 00);  //my        MM     UTF-8           Burmese                                     
            _dct.Add(1027, 1252);  //ca        ES     Windows-1252    Catalan                                     
            _dct.Add(2052, 00);  //zh-CN     CN     UTF-8           Chinese People's Republic of China          
            _dct.Add(3076, 00);  //zh-HK     HK     UTF-8           Chinese Hong Kong S.A.R.                    
            _dct.Add(5124, 00);  //zh-MO     MO     UTF-8           Chinese Macao S.A.R.                        
            _dct.Add(4100, 00);  //zh-SG     SG     UTF-8           Chinese Singapore                           
            _dct.Add(1028, 00);  //zh-TW     TW     UTF-8           Chinese Taiwan                              
            _dct.Add(1050, 1250);  //hr        HR     Windows-1250    Croatian                                    
            _dct.Add(1029, 1250);  //cs        CZ     Windows-1250    Czech                                       
            _dct.Add(1030, 1252);  //da        DK     Windows-1252    Danish                                      
            _dct.Add(1125, 00);  //dv        MV     UTF-8           Divehi                                      
            _dct.Add(2067, 1252);  //nl-BE     BE     Windows-1252    Dutch Belgium                               
            _dct.Add(1043, 1252);  //nl-NL     NL     Windows-1252    Dutch The Netherlands                       
            _dct.Add(1126, 00);  //xx-mk             UTF-8           Edo                                         
            _dct.Add(3081, 1252);  //en-AU     AU     Windows-1252    English Australia                           
            _dct.Add(10249, 1252);  //en-BZ     BZ     Windows-1252    English Belize                              
            _dct.Add(4105, 1252);  //en-CA     CA     Windows-1252    English Canada                              
            _dct.Add(9225, 1252);  //en-029     029     Windows-1252    English Caribbean                           
            _dct.Add(2057, 1252);  //en-GB     GB     Windows-1252    English United Kingdom                      
            _dct.Add(16393, 00);  //en-IN     IN     UTF-8           English India                               
            _dct.Add(6153, 1252);  //en-IE     IE     Windows-1252    English Ireland                             
            _dct.Add(8201, 1252);  //en-JM     JM     Windows-1252    English Jamaica                             
            _dct.Add(5129, 1252);  //en-NZ     NZ     Windows-1252    English New Zealand                         
            _dct.Add(13321, 1252);  //en-PH     PH     Windows-1252    English Republic of the Philippines         
            _dct.Add(7177, 1252);  //en-ZA     ZA     Windows-1252    English South Africa                        
            _dct.Add(11273, 1252);  //en-TT     TT     Windows-1252    English Trinidad and Tobago                 
            _dct.Add(1033, 1252);  //en-US     US     Windows-1252    English United States                       
            _dct.Add(12297, 1252);  //en-ZW     ZW     Windows-1252    English Zimbabwe                            
            _dct.Add(1061, 1257);  //et        EE     Windows-1257    Estonian                                    
            _dct.Add(1080, 1252);  //fo        FO     Windows-1252    Faroese                                     
            _dct.Add(1065, 1256);  //fa        IR     Windows-1256    Farsi                                       
            _dct.Add(1124, 00);  //fil       PH     UTF-8           Filipino                                    
            _dct.Add(1035, 1252);  //fi        FI     Windows-1252    Finnish                                     
            _dct.Add(2060, 1252);  //fr-BE     BE     Windows-1252    French Belgium                              
            _dct.Add(11276, 00);  //fr-CM     CM     UTF-8           French Cameroon                             
            _dct.Add(3084, 1252);  //fr-CA     CA     Windows-1252    French Canada                               
            _dct.Add(9228, 00);  //fr-CG     CG     UTF-8           French Democratic Republic of the Congo     
            _dct.Add(12300, 00);  //fr-CI     CI     UTF-8           French Cote d'Ivoire                        
            _dct.Add(1036, 1252);  //fr-FR     FR     Windows-1252    French France                               
            _dct.Add(5132, 1252);  //fr-LU     LU     Windows-1252    French Luxembourg                           
            _dct.Add(13324, 00);  //fr-ML     ML     UTF-8           French Mali                                 
            _dct.Add(6156, 1252);  //fr-MC     MC     Windows-1252    French Principality of Monaco               
            _dct.Add(14348, 00);  //fr-MA     MA     UTF-8           French Morocco                              
            _dct.Add(10252, 00);  //fr-031     031     UTF-8           French North Africa                         
            _dct.Add(4108, 1252);  //fr-CH     CH     Windows-1252    French Switzerland                          
            _dct.Add(7180, 00);  //fr-029     029     UTF-8           French West Indies                          
            _dct.Add(1122, 00);  //fy        NL     UTF-8           Frisian                                     
            _dct.Add(1071, 1251);  //mk        MK     Windows-1251    FYRO Macedonian                             
            _dct.Add(2108, 00);  //ga        IE     UTF-8           Gaelic (Ireland)                            
            _dct.Add(1084, 00);  //gd        GB     UTF-8           Gaelic (Scotland)                           
            _dct.Add(1110, 1252);  //gl        ES     Windows-1252    Galician                                    
            _dct.Add(1079, 00);  //ka        GE     UTF-8           Georgian                                    
            _dct.Add(3079, 1252);  //de-AT     AT     Windows-1252    German Austria                              
            _dct.Add(1031, 1252);  //de-DE     DE     Windows-1252    German Germany                              
            _dct.Add(5127, 1252);  //de-LI     LI     Windows-1252    German Liechtenstein                        
            _dct.Add(4103, 1252);  //de-LU     LU     Windows-1252    German Luxembourg                           
            _dct.Add(2055, 1252);  //de-CH     CH     Windows-1252    German Switzerland                          
            _dct.Add(1032, 1253);  //el        GR     Windows-1253    Greek                                       
            _dct.Add(1140, 00);  //gn        PY     UTF-8           Guarani                                     
            _dct.Add(1095, 00);  //gu        IN     UTF-8           Gujarati                                    
            _dct.Add(1037, 1255);  //he        IL     Windows-1255    Hebrew                                      
            _dct.Add(1279, 00);  //haw       US     UTF-8           Hawaiian                                    
            _dct.Add(1081, 00);  //hi        IN     UTF-8           Hindi                                       
            _dct.Add(1038, 1250);  //hu        HU     Windows-1250    Hungarian                                   
            _dct.Add(1039, 1252);  //is        IS     Windows-1252    Icelandic                                   
            _dct.Add(1136, 00);  //ig        NG     UTF-8           Igbo                                        
            _dct.Add(1057, 1252);  //id-ID     ID     Windows-1252    Indonesian                                  
            _dct.Add(1040, 1252);  //it-IT     IT     Windows-1252    Italian Italy                               
            _dct.Add(2064, 1252);  //it-CH     CH     Windows-1252    Italian Switzerland                         
            _dct.Add(1041, 00);  //ja        JP     UTF-8           Japanese                                    
            _dct.Add(1099, 00);  //kn        IN     UTF-8           Kannada                                     
            _dct.Add(1120, 00);  //ks        00     UTF-8           Kashmiri                                    
            _dct.Add(1087, 1251);  //kk        KZ     Windows-1251    Kazakh                                      
            _dct.Add(1107, 00);  //km        KH     UTF-8           Khmer                                       
            _dct.Add(1111, 00);  //kok       IN     UTF-8           Konkani                                     
            _dct.Add(1042, 00);  //ko        KR     UTF-8           Korean                                      
            _dct.Add(1088, 1251);  //ky        KG     Windows-1251    Kyrgyz                                      
            _dct.Add(1108, 00);  //lo        LA     UTF-8           Lao                                         
            _dct.Add(1142, 00);  //la        IT     UTF-8           Latin                                       
            _dct.Add(1062, 1257);  //lv        LV     Windows-1257    Latvian                                     
            _dct.Add(1063, 1257);  //lt        LT     Windows-1257    Lithuanian                                  
            _dct.Add(2110, 1252);  //ms-BN     BN     Windows-1252    Malay Brunei Darussalam                     
            _dct.Add(1086, 1252);  //ms-MY     MY     Windows-1252    Malay Malaysia                              
            _dct.Add(1100, 00);  //ml        IN     UTF-8           Malayalam                                   
            _dct.Add(1082, 00);  //mt        MT     UTF-8           Maltese                                     
            _dct.Add(1112, 00);  //mni       IN     UTF-8           Manipuri                                    
            _dct.Add(1153, 00);  //mi        NZ     UTF-8           Maori                                       
            _dct.Add(1102, 00);  //mr        IN     UTF-8           Marathi                                     
            _dct.Add(2128, 00);  //mn-CN     CN     UTF-8           Mongolian People's Republic of China        
            _dct.Add(1104, 1251);  //mn-MN     MN     Windows-1251    Mongolian Mongolia                          
            _dct.Add(1121, 00);  //ne        NP     UTF-8           Nepali                                      
            _dct.Add(1044, 1252);  //nb-NO     NO     Windows-1252    Norwegian Bokml                            
            _dct.Add(2068, 1252);  //nn-NO     NO     Windows-1252    Norwegian Nynorsk                           
            _dct.Add(1096, 00);  //or        IN     UTF-8           Oriya                                       
            _dct.Add(1045, 1250);  //pl        PL     Windows-1250    Polish                                      
            _dct.Add(1046, 1252);  //pt-BR     BR     Windows-1252    Portuguese Brazil                           
            _dct.Add(2070, 1252);  //pt-PT     PT     Windows-1252    Portuguese Portugal                         
            _dct.Add(1094, 00);  //pa        IN     UTF-8           Punjabi                                     
            _dct.Add(1047, 00);  //rm        IT     UTF-8           Raeto-Romance                               
            _dct.Add(2072, 00);  //ro-MD     MD     UTF-8           Romanian Moldova                            
            _dct.Add(1048, 1250);  //ro-RO     RO     Windows-1250    Romanian Romania                            
            _dct.Add(1049, 1251);  //ru        RU     Windows-1251    Russian                                     
            _dct.Add(2073, 1251);  //ru-MD     MD     Windows-1251    Russian Moldova                             
            _dct.Add(1083, 00);  //se        NO     UTF-8           Sami (Lappish)                              
            _dct.Add(1103, 00);  //sa        IN     UTF-8           Sanskrit                                    
            _dct.Add(3098, 1251);  //sr-SP-Cyrl        Windows-1251    Serbian Cyrillic                            
            _dct.Add(2074, 1250);  //sr-SP-Latn        Windows-1250    Serbian Latin                               
            _dct.Add(1072, 00);  //x-sa              UTF-8           Sesotho sa Leboa                            
            _dct.Add(1074, 00);  //tn        BW     UTF-8           Setsuana                                    
            _dct.Add(1113, 00);  //sd        PK     UTF-8           Sindhi                                      
            _dct.Add(1115, 00);  //si        LK     UTF-8           Sinhalese                                   
            _dct.Add(1051, 1250);  //sk        SK     Windows-1250    Slovak                                      
            _dct.Add(1060, 1250);  //sl        SI     Windows-1250    Slovenian                                   
            _dct.Add(1143, 00);  //so        SO     UTF-8           Somali                                      
            _dct.Add(1070, 00);  //sb        DE     UTF-8           Sorbian                                     
            _dct.Add(11274, 1252);  //es-AR     AR     Windows-1252    Spanish Argentina                           
            _dct.Add(16394, 1252);  //es-BO     BO     Windows-1252    Spanish Bolivia                             
            _dct.Add(13322, 1252);  //es-CL     CL     Windows-1252    Spanish Chile                               
            _dct.Add(9226, 1252);  //es-CO     CO     Windows-1252    Spanish Colombia                            
            _dct.Add(5130, 1252);  //es-CR     CR     Windows-1252    Spanish Costa Rica                          
            _dct.Add(7178, 1252);  //es-DO     DO     Windows-1252    Spanish Dominican Republic                  
            _dct.Add(12298, 1252);  //es-EC     EC     Windows-1252    Spanish Ecuador                             
            _dct.Add(17418, 1252);  //es-SV     SV     Windows-1252    Spanish El Salvador                         
            _dct.Add(4106, 1252);  //es-GT     GT     Windows-1252    Spanish Guatemala                           
            _dct.Add(18442, 1252);  //es-HN     HN     Windows-1252    Spanish Honduras                            
            _dct.Add(2058, 1252);  //es-MX     MX     Windows-1252    Spanish Mexico                              
            _dct.Add(19466, 1252);  //es-NI     NI     Windows-1252    Spanish Nicaragua                           
            _dct.Add(6154, 1252);  //es-PA     PA     Windows-1252    Spanish Panama                              
            _dct.Add(15370, 1252);  //es-PY     PY     Windows-1252    Spanish Paraguay                            
            _dct.Add(10250, 1252);  //es-PE     PE     Windows-1252    Spanish Peru                                
            _dct.Add(20490, 1252);  //es-PR     PR     Windows-1252    Spanish Puerto Rico                         
            _dct.Add(1034, 1252);  //es-ES     ES     Windows-1252    Spanish Spain                               
            _dct.Add(14346, 1252);  //es-UY     UY     Windows-1252    Spanish Uruguay                             
            _dct.Add(8202, 1252);  //es-VE     VE     Windows-1252    Spanish Venezuela                           
            _dct.Add(1089, 1252);  //sw        KE     Windows-1252    Swahili                                     
            _dct.Add(2077, 1252);  //sv-FI     FI     Windows-1252    Swedish Finland                             
            _dct.Add(1053, 1252);  //sv-SE     SE     Windows-1252    Swedish Sweden                              
            _dct.Add(1114, 00);  //syr       SY     UTF-8           Syriac                                      
            _dct.Add(1064, 00);  //tg        TJ     UTF-8           Tajik                                       
            _dct.Add(1097, 00);  //ta        IN     UTF-8           Tamil                                       
            _dct.Add(1092, 1251);  //tt        TA     Windows-1251    Tatar Russia                                
            _dct.Add(1098, 00);  //te        IN     UTF-8           Telugu                                      
            _dct.Add(1054, 00);  //th        TH     UTF-8           Thai                                        
            _dct.Add(1105, 00);  //bo        MN     UTF-8           Tibetan                                     
            _dct.Add(1073, 00);  //ti        ET     UTF-8           Tigrinya                                    
            _dct.Add(1055, 1254);  //tr        TR     Windows-1254    Turkish                                     
            _dct.Add(1090, 00);  //tk        TM     UTF-8           Turkmen                                     
            _dct.Add(1058, 1251);  //uk        UA     Windows-1251    Ukrainian                                   
            _dct.Add(1056, 1256);  //ur        PK     Windows-1256    Urdu                                        
            _dct.Add(2115, 1251);  //uz-UZ-Cyrl        Windows-1251    Uzbek Cyrillic                              
            _dct.Add(1091, 1254);  //uz-UZ-Latn        Windows-1254    Uzbek Latin                                 
            _dct.Add(1075, 00);  //ven       ZA     UTF-8           Venda                                       
            _dct.Add(1066, 1258);  //vi        VN     Windows-1258    Vietnamese                                  
            _dct.Add(1106, 00);  //cy        GB     UTF-8           Welsh                                       
            _dct.Add(1076, 00);  //xho       ZA     UTF-8           Xhosa                                       
            _dct.Add(1085, 00);  //yi        IL     UTF-8           Yiddish                                     
            _dct.Add(1077, 00);  //zu        ZA     UTF-8           Zulu                                        
        }

        #endregion

    }

 
}
