/*
 * A WPF window for editing profiling thresholds that live on a shared DashboardViewModel. It shows
 * four text boxes (distinct value limit, null value limit, variance and anomaly threshold) and a
 * list view with one sparse-threshold row per SQL datatype. The constructor builds the rows from
 * the view model, and ContentRendered fills the text boxes. LostFocus and change handlers repaint
 * borders as the user types, and the OK button revalidates everything before GetControlValues
 * copies the values back and closes the window. Close and Cancel skip that copy, but Reset writes
 * its defaults into the view model at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Window = System.Windows.Window;
using System.Windows.Input;
using System.Windows.Media;

namespace NordaRa.Views
{
    /// <summary>
    /// Interaction logic for ProfileThreshold.xaml
    /// </summary>
    public partial class ProfileThreshold : Window
    {
        /// <summary>
        /// The caller's view model, held by reference, so every assignment made here (in ResetData
        /// and GetControlValues) is seen by the dashboard right away.
        /// </summary>
        private NordaRa.ViewModels.DashboardViewModel dashboardViewModal;

        /// <summary>
        /// The grid is built here, straight after InitializeComponent has created the named
        /// controls, while the text boxes are only filled later in mainwin_ContentRendered.
        /// </summary>
        public ProfileThreshold(NordaRa.ViewModels.DashboardViewModel dashboard)
        {
            InitializeComponent();
            dashboardViewModal = dashboard;
            // Needs dashboardViewModal to be set already, since every row reads one of its
            // properties.
            CreateSparseThesholdGridView();
        }

        /// <summary>
        /// Builds a fresh list of rows and binds it to the list view, replacing any earlier list;
        /// each row's threshold is the matching view model value passed through Convert.ToInt32.
        /// </summary>
        private void CreateSparseThesholdGridView()
        {
            // The datatype strings given to the rows must match exactly the strings
            // GetControlValues compares against, because saving finds each row by that text and
            // not by its id.
            List<SparseThresholdList> spareValList = new List<SparseThresholdList>();
            spareValList.Add(new SparseThresholdList
            {
                id = 1,
                datatype = "char",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.CharValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 1,
                datatype = "varchar",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.VarcharValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 2,
                datatype = "nchar",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.NcharValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 3,
                datatype = "nvarchar",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.NvarcharValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 5,
                datatype = "binary",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.BinaryValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 6,
                datatype = "varbinary",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.VarbinaryValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 7,
                datatype = "varchar(max)",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.VarcharMaxValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 8,
                datatype = "text",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.TextValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 9,
                datatype = "nvarchar(max)",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.NvarcharMaxValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 10,
                datatype = "ntext",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.NtextValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 11,
                datatype = "varbinary(max)",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.VarbinaryMaxValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 13,
                datatype = "xml",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.XmlValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 14,
                datatype = "tinyint",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.TinyIntValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 15,
                datatype = "smallint",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.SmallIntValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 16,
                datatype = "int",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.IntValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 17,
                datatype = "bigint",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.BigIntValue)
            });
            // The "decimal" row reads and writes DecimalOrNumericValue, while "numeric" has its
            // own NumericValue property.
            spareValList.Add(new SparseThresholdList
            {
                id = 18,
                datatype = "decimal",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.DecimalOrNumericValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 19,
                datatype = "numeric",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.NumericValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 20,
                datatype = "smallmoney",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.SmallMoneyValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 21,
                datatype = "money",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.MoneyValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 22,
                datatype = "float",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.FloatValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 23,
                datatype = "real",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.RealValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 24,
                datatype = "datetime",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.DateTimeValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 25,
                datatype = "datetime2",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.DateTime2Value)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 26,
                datatype = "smalldatetime",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.SmallDateTimeValue)
            });
            spareValList.Add(new SparseThresholdList
            {
                id = 27,
                datatype = "date",
                sparseThreshold = Convert.ToInt32(dashboardViewModal.DateValue)
            });
            // Assigning a new list throws away the rows shown before, so calling this again after
            // Reset drops any grid edits that had not been saved.
            listView_sparseThreshold.ItemsSource = spareValList;
        }

        /// <summary>
        /// Row type for the sparse-threshold list view; only datatype and sparseThreshold are read
        /// back when saving or validating.
        /// </summary>
        public class SparseThresholdList
        {
            /// <summary>
            /// No code in this window reads id, and the values set above are not unique.
            /// </summary>
            public int id { get; set; }
            public string datatype { get; set; }
            public int sparseThreshold { get; set; }
        }

        /// <summary>
        /// Closes without calling GetControlValues, so edits in the text boxes and grid are
        /// discarded.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Behaves the same as the close button: the window shuts and nothing is copied back to the
        /// view model.
        /// </summary>
        private void Cancelbutton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// ResetData has to run first so that the rebuilt grid reads the new default of 80 from the
        /// view model.
        /// </summary>
        private void Resetbutton_Click(object sender, RoutedEventArgs e)
        {
            ResetData();
            CreateSparseThesholdGridView();
        }

        /// <summary>
        /// Puts back defaults: 200, 90, 2 and 50 in the text boxes and 80 for every per-datatype
        /// threshold. The view model is changed at once, so closing with Cancel afterwards does not
        /// undo the datatype thresholds.
        /// </summary>
        private void ResetData()
        {
            txt_distinctValueLimit.Text = "200";
            txt_nullValueLimit.Text = "90";
            txt_varianceDatatype.Text = "2";
            txt_thresholdAnomaly.Text = "50";
            // This also resets properties that have no row in the grid (BitValue, ImageValue,
            // TimeValue, DateTimeOffSetValue), so they can only change here.
            dashboardViewModal.CharValue = 80;
            dashboardViewModal.VarcharValue = 80;
            dashboardViewModal.NcharValue = 80;
            dashboardViewModal.NvarcharValue = 80;
            dashboardViewModal.BitValue = 80;
            dashboardViewModal.BinaryValue = 80;
            dashboardViewModal.VarbinaryValue = 80;
            dashboardViewModal.VarcharMaxValue = 80;
            dashboardViewModal.TextValue = 80;
            dashboardViewModal.NvarcharMaxValue = 80;
            dashboardViewModal.NtextValue = 80;
            dashboardViewModal.VarbinaryMaxValue = 80;
            dashboardViewModal.ImageValue = 80;
            dashboardViewModal.XmlValue = 80;
            dashboardViewModal.TinyIntValue = 80;
            dashboardViewModal.SmallIntValue = 80;
            dashboardViewModal.IntValue = 80;
            dashboardViewModal.BigIntValue = 80;
            dashboardViewModal.DecimalOrNumericValue = 80;
            dashboardViewModal.NumericValue = 80;
            dashboardViewModal.SmallMoneyValue = 80;
            dashboardViewModal.MoneyValue = 80;
            dashboardViewModal.FloatValue = 80;
            dashboardViewModal.RealValue = 80;
            dashboardViewModal.DateTimeValue = 80;
            dashboardViewModal.DateTime2Value = 80;
            dashboardViewModal.SmallDateTimeValue = 80;
            dashboardViewModal.DateValue = 80;
            dashboardViewModal.TimeValue = 80;
            dashboardViewModal.DateTimeOffSetValue = 80;
            // Clears any red error borders, since each default passes its own check.
            setTextBorderColor(true, txt_distinctValueLimit);
            setTextBorderColor(true, txt_nullValueLimit);
            setTextBorderColor(true, txt_varianceDatatype);
            setTextBorderColor(true, txt_thresholdAnomaly);
        }

        /// <summary>
        /// Handler for text input: marking the event handled rejects the typed text, so only input
        /// made up entirely of digits reaches the box.
        /// </summary>
        private void NumericOnly(object sender, TextCompositionEventArgs e)
        {
            // For example "7" is let through, while "-" or "." is blocked because IsTextNonNumeric
            // returns true for it.
            e.Handled = IsTextNonNumeric(e.Text);
        }

        /// <summary>
        /// Returns true when the string holds at least one character that is not an ASCII digit; an
        /// empty string gives false.
        /// </summary>
        private static bool IsTextNonNumeric(string str)
        {
            // A new Regex is built on every call; the pattern matches any single character outside
            // 0-9.
            Regex reg = new Regex("[^0-9]");
            return reg.IsMatch(str);
        }

        /// <summary>
        /// Paints the null-value box red or gray according to the 0..100 integer rule in
        /// checkTextBoxPercentageValues.
        /// </summary>
        private void txt_nullValueLimit_LostFocus(object sender, RoutedEventArgs e)
        {
            bool flag = checkTextBoxPercentageValues(txt_nullValueLimit.Text);
            if (!flag)
            {
                setTextBorderColor(false, txt_nullValueLimit);
            }
            else
            {
                setTextBorderColor(true, txt_nullValueLimit);
            }
        }

        /// <summary>
        /// Weaker than the check in btn_ok_Click: this only rejects empty text or text containing a
        /// space, so "abc" shows a gray border here but still fails when OK is pressed.
        /// </summary>
        private void txt_distinctValueLimit_LostFocus(object sender, RoutedEventArgs e)
        {
            bool flag = true;
            string value = txt_distinctValueLimit.Text;
            if (value.Trim() == "")
            {
                flag = false;
            }
            else
            {
                // Checked on the untrimmed text, so a leading or trailing space such as " 200"
                // also counts as invalid.
                if (value.Contains(" "))
                {
                    flag = false;
                }
            }
            if (!flag)
            {
                setTextBorderColor(false, txt_distinctValueLimit);
            }
            else
            {
                setTextBorderColor(true, txt_distinctValueLimit);
            }
        }

        /// <summary>
        /// Uses the same percentage rule as the null-value box, so the variance box accepts only
        /// whole numbers, for example "2", and rejects "2.5".
        /// </summary>
        private void txt_varianceDatatype_LostFocus(object sender, RoutedEventArgs e)
        {
            bool flag = checkTextBoxPercentageValues(txt_varianceDatatype.Text);
            if (!flag)
            {
                setTextBorderColor(false, txt_varianceDatatype);
            }
            else
            {
                setTextBorderColor(true, txt_varianceDatatype);
            }
        }

        private void txt_thresholdAnomaly_LostFocus(object sender, RoutedEventArgs e)
        {
            bool flag = checkTextBoxPercentageValues(txt_thresholdAnomaly.Text);
            if (!flag)
            {
                setTextBorderColor(false, txt_thresholdAnomaly);
            }
            else
            {
                setTextBorderColor(true, txt_thresholdAnomaly);
            }
        }

        /// <summary>
        /// Returns true only when the trimmed text is non-empty, has no inner space, parses as an
        /// int and is at most 100. Examples: "50" and " 50 " pass, while "", "5 0", "abc" and "101"
        /// fail.
        /// </summary>
        private bool checkTextBoxPercentageValues(string txtValue)
        {
            bool flag = true;
            // Empty or whitespace-only text goes to the else branch and fails.
            if (txtValue.Trim() != "")
            {
                // After trimming, only an inner space is left to find, for example "5 0".
                if (txtValue.Trim().Contains(" "))
                {
                    flag = false;
                }
                else
                {
                    int value;
                    // Only the upper bound is tested, so a signed value such as "-5" parses and
                    // passes this check.
                    if (!int.TryParse(txtValue.Trim(), out value) || value > 100)
                    {
                        flag = false;
                    }
                    else
                    {
                        flag = true;
                    }
                }
            }
            else
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Runs after the window is first shown and copies the saved view model values into the
        /// four text boxes.
        /// </summary>
        private void mainwin_ContentRendered(object sender, EventArgs e)
        {
            setPrevoiuslySavedValues();
        }

        /// <summary>
        /// The values are shown with ToString, so a stored value with a fractional part shows its
        /// decimals, and the percentage check would then reject it on LostFocus or OK.
        /// </summary>
        private void setPrevoiuslySavedValues()
        {
            txt_distinctValueLimit.Text = dashboardViewModal.DistinctValueMinimun.ToString();
            txt_nullValueLimit.Text = dashboardViewModal.NoOfNulls.ToString();
            txt_varianceDatatype.Text = dashboardViewModal.VarianceOfOther.ToString();
            txt_thresholdAnomaly.Text = dashboardViewModal.NoOfRecOfThreshold.ToString();
        }

        /// <summary>
        /// Writes every edited value back to the shared view model; btn_ok_Click calls it only
        /// after all fields and rows have passed validation, because Convert.ToInt32/ToDecimal
        /// would throw on text that is not numeric.
        /// </summary>
        private void GetControlValues()
        {
            // Trimming here matters because the percentage fields are accepted with surrounding
            // spaces.
            dashboardViewModal.DistinctValueMinimun = Convert.ToInt32(txt_distinctValueLimit.Text.Trim());
            dashboardViewModal.NoOfNulls = Convert.ToInt32(txt_nullValueLimit.Text.Trim());
            // Variance and anomaly threshold are stored as decimals even though validation only
            // allows whole numbers from their text.
            dashboardViewModal.VarianceOfOther = Convert.ToDecimal(txt_varianceDatatype.Text.Trim());
            dashboardViewModal.NoOfRecOfThreshold = Convert.ToDecimal(txt_thresholdAnomaly.Text.Trim());
            // The cast below assumes ItemsSource is still the List<SparseThresholdList> set in
            // CreateSparseThesholdGridView; another collection type would raise
            // InvalidCastException.
            if (listView_sparseThreshold.ItemsSource != null)
            {
                // Reads the row objects themselves, so whatever sparseThreshold each row holds
                // right now is what gets saved.
                List<SparseThresholdList> sparseVlaues = (List<SparseThresholdList>)(listView_sparseThreshold.ItemsSource);
                foreach (SparseThresholdList value in sparseVlaues)
                {
                    // Each row is matched by exact datatype text; a row whose text matches none of
                    // these branches is skipped silently.
                    if (value.datatype == "char")
                    {
                        dashboardViewModal.CharValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "varchar")
                    {
                        dashboardViewModal.VarcharValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "nchar")
                    {
                        dashboardViewModal.NcharValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "nvarchar")
                    {
                        dashboardViewModal.NvarcharValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "binary")
                    {
                        dashboardViewModal.BinaryValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "varbinary")
                    {
                        dashboardViewModal.VarbinaryValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "varchar(max)")
                    {
                        dashboardViewModal.VarcharMaxValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "text")
                    {
                        dashboardViewModal.TextValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "nvarchar(max)")
                    {
                        dashboardViewModal.NvarcharMaxValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "ntext")
                    {
                        dashboardViewModal.NtextValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "varbinary(max)")
                    {
                        dashboardViewModal.VarbinaryMaxValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "xml")
                    {
                        dashboardViewModal.XmlValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "tinyint")
                    {
                        dashboardViewModal.TinyIntValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "smallint")
                    {
                        dashboardViewModal.SmallIntValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "int")
                    {
                        dashboardViewModal.IntValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "bigint")
                    {
                        dashboardViewModal.BigIntValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "decimal")
                    {
                        dashboardViewModal.DecimalOrNumericValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "numeric")
                    {
                        dashboardViewModal.NumericValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "smallmoney")
                    {
                        dashboardViewModal.SmallMoneyValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "money")
                    {
                        dashboardViewModal.MoneyValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "float")
                    {
                        dashboardViewModal.FloatValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "real")
                    {
                        dashboardViewModal.RealValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "datetime")
                    {
                        dashboardViewModal.DateTimeValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "datetime2")
                    {
                        dashboardViewModal.DateTime2Value = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "smalldatetime")
                    {
                        dashboardViewModal.SmallDateTimeValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                    if (value.datatype == "date")
                    {
                        dashboardViewModal.DateValue = Convert.ToDecimal(value.sparseThreshold);
                    }
                }
            }
        }

        /// <summary>
        /// Checks all four text boxes and the grid rows, painting each box's border as it goes so
        /// that every error shows at once, and saves and closes only when everything passes.
        /// </summary>
        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            string distinctValueLimit = txt_distinctValueLimit.Text;
            string nullValueLimit = txt_nullValueLimit.Text;
            string varianceDatatype = txt_varianceDatatype.Text;
            string thresholdAnomaly = txt_thresholdAnomaly.Text;
            bool sparseFlag = true;
            bool checkFlag = true;
            // The distinct-value limit has no upper bound of 100; it only has to be a single
            // integer without spaces.
            if (distinctValueLimit.Trim() == "")
            {
                setTextBorderColor(false, txt_distinctValueLimit);
                checkFlag = false;
            }
            else
            {
                // The untrimmed text is used, so " 200" fails because of the space, while
                // int.TryParse rejects text such as "2a".
                if (distinctValueLimit.Contains(" ") || !int.TryParse(distinctValueLimit, out _))
                {
                    setTextBorderColor(false, txt_distinctValueLimit);
                    checkFlag = false;
                }
                else
                {
                    setTextBorderColor(true, txt_distinctValueLimit);
                }
            }

            // The empty checks on the three percentage boxes repeat part of
            // checkTextBoxPercentageValues, but the result is the same because that method also
            // returns false for empty text.
            if (nullValueLimit.Trim() == "")
            {
                setTextBorderColor(false, txt_nullValueLimit);
                checkFlag = false;
            }
            else
            {
                if (!checkTextBoxPercentageValues(nullValueLimit))
                {
                    setTextBorderColor(false, txt_nullValueLimit);
                    checkFlag = false;
                }
                else
                {
                    setTextBorderColor(true, txt_nullValueLimit);
                }
            }
            if (varianceDatatype.Trim() == "")
            {
                setTextBorderColor(false, txt_varianceDatatype);
                checkFlag = false;
            }
            else
            {
                if (!checkTextBoxPercentageValues(varianceDatatype))
                {
                    setTextBorderColor(false, txt_varianceDatatype);
                    checkFlag = false;
                }
                else
                {
                    setTextBorderColor(true, txt_varianceDatatype);
                }
            }
            if (thresholdAnomaly.Trim() == "")
            {
                setTextBorderColor(false, txt_thresholdAnomaly);
                checkFlag = false;
            }
            else
            {
                if (!checkTextBoxPercentageValues(thresholdAnomaly))
                {
                    setTextBorderColor(false, txt_thresholdAnomaly);
                    checkFlag = false;
                }
                else
                {
                    setTextBorderColor(true, txt_thresholdAnomaly);
                }
            }
            // Runs even when a text box has already failed, but it changes no border, so a bad row
            // gives no sign beyond the window staying open.
            sparseFlag = validateSparseValues();
            // On any failure the window stays open and the view model is left untouched.
            if (checkFlag && sparseFlag)
            {
                GetControlValues();
                this.Close();
            }
        }

        /// <summary>
        /// Applies the 0..100 rule to every row's integer threshold and stops at the first row that
        /// fails; an unset ItemsSource counts as valid.
        /// </summary>
        private bool validateSparseValues()
        {
            bool flag = true;
            if (listView_sparseThreshold.ItemsSource != null)
            {
                List<SparseThresholdList> sparseVlaues = (List<SparseThresholdList>)(listView_sparseThreshold.ItemsSource);
                foreach (SparseThresholdList value in sparseVlaues)
                {
                    // The int's text never contains a space or is empty, so in practice a row only
                    // fails when its value is above 100, for example 150.
                    flag = checkTextBoxPercentageValues(value.sparseThreshold.ToString());
                    if (!flag)
                    {
                        break;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Live check on a grid cell's text box that colors its border by the percentage rule; it
        /// does not change validateSparseValues, which reads the row values instead.
        /// </summary>
        private void SparseValueChanged(object sender, RoutedEventArgs e)
        {
            // Assumes the event comes from a TextBox; any other sender leaves senderObject null
            // and the next call throws.
            TextBox senderObject = sender as TextBox;
            bool flag = true;
            flag = checkTextBoxPercentageValues(senderObject.Text);
            setTextBorderColor(flag, senderObject);
        }

        /// <summary>
        /// True paints a light gray border and false a thick red one.
        /// </summary>
        private void setTextBorderColor(bool flag, TextBox txt)
        {
            if (flag)
            {
                // The thickness is not reset here, so a box that was once invalid keeps the
                // 2-pixel width after it turns gray again.
                txt.BorderBrush = Brushes.LightGray;
            }
            else
            {
                // The thicker red border makes the invalid field easy to see.
                txt.BorderBrush = Brushes.Red;
                txt.BorderThickness = new Thickness(2);
            }
        }

        /// <summary>
        /// Lets the user drag the window from any point on its surface.
        /// </summary>
        private void mainwin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, which is
            // why the check on the other buttons is needed.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
    }

}
