/*
 * Lets the user choose which project report files in a folder go into a manuscript, then builds
 * that manuscript as a paged plain-text .HST file. Each checkbox starts checked and enabled only
 * when a file with its extension is in the folder. Both the Title Page and Assemble buttons first
 * make sure the project's .job file exists and rewrite its file listing from the checkboxes.
 * Assembly then takes the job text as the title page and adds a table of contents, two section
 * pages and each chosen file cut into 45-line pages with "Page n of m" headers and form feeds. The
 * fields page_count, total_pages, manuscript_part and the two section strings carry state between
 * the helpers, so CountPages must run before any header is made, and the section methods must run
 * in table order.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Windows.Forms;

namespace APP.Desktop.Forms
{
    public partial class ManuscriptAssembly : Form
    {
        /// <summary>
        /// Folder searched for report files and where the .job and .HST files are written; paths
        /// are built by joining it, a backslash and project_name.
        /// </summary>
        private string folder_path = "";
        /// <summary>
        /// Base file name shared by every report file, e.g. "Site" gives Site.OBS, Site.job and
        /// Site.HST.
        /// </summary>
        private string project_name = "";
        /// <summary>
        /// Number of the page being built; advanced while assembling and put back to 1 once the
        /// .HST file is written.
        /// </summary>
        private int page_count = 1;
        /// <summary>
        /// Report lines per manuscript page, used both when counting pages and when splitting
        /// files, so the two must agree.
        /// </summary>
        private int line_per_page = 45;
        /// <summary>
        /// Body of the manuscript after the table of contents, holding marker tokens that are later
        /// swapped for the section pages.
        /// </summary>
        private string manuscript_part = "";
        /// <summary>
        /// Text of the observations section page, its heading line plus the table entries for that
        /// section.
        /// </summary>
        private string observation_section = "";
        private string analysis_section = "";


        /// <summary>
        /// Page count printed after "of" in every header; set by CountPages.
        /// </summary>
        private int total_pages = 0;

        public ManuscriptAssembly(string path, string name)
        {
            // The checkboxes must exist before DoStuff sets them.
            InitializeComponent();
            this.folder_path = path;
            this.project_name = name;
            this.lblFilePath.Text = path;

            DoStuff();

        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void DoStuff()
        {
            // Each checkbox reflects whether a matching file is present in the folder when the
            // form opens.
            SetCheckBox(GetFileList(".OBS"), this.chkOBS);
            SetCheckBox(GetFileList(".CTL"), this.chkCTL);
            SetCheckBox(GetFileList(".GEN"), this.chkGEN);
            SetCheckBox(GetFileList(".1D"), this.chk1D);
            SetCheckBox(GetFileList(".2D"), this.chk2D);
            SetCheckBox(GetFileList(".LSA"), this.chkLSA);
            SetCheckBox(GetFileList(".2SD"), this.chk2SD);
            SetCheckBox(GetFileList(".COR"), this.chkCOR);
            SetCheckBox(GetFileList(".GEO"), this.chkGEO);
            SetCheckBox(GetFileList(".XYZ"), this.chkXYZ);
            SetCheckBox(GetFileList(".SOE"), this.chkSOE);
            SetCheckBox(GetFileList(".SUM"), this.chkSUM);
            SetCheckBox(GetFileList(".RED"), this.chkRED);
            GetFileList(".JOB");
            GetFileList(".HST");
        }

        /// <summary>
        /// A file present means checked and enabled; none means unchecked and disabled so the user
        /// cannot choose it.
        /// </summary>
        private void SetCheckBox(bool enabled, CheckBox chk)
        {
            if (!enabled)
            {
                chk.Checked = false;
                chk.Enabled = false;
            }

            if (enabled)
            {
                chk.Enabled = true;
                chk.Checked = true;
            }
        }

        private bool GetFileList(string file_extension)
        {
            // Matches any file in the folder with the extension, not only the one named after the
            // project.
            System.IO.DirectoryInfo dir_info = new DirectoryInfo(this.folder_path);

            FileInfo[] files = dir_info.GetFiles("*" + file_extension);

            if (files.Length > 0)
                return true;
            else
                return false;

        }

        private void btnTitlePage_Click(object sender, EventArgs e)
        {
            // A missing job file is made from the default template; if that fails, nothing else
            // happens.
            string jobFile_path = folder_path + "\\" + project_name + ".job";

            if (!File.Exists(jobFile_path))
            {
                bool isCreated = this.CreateJOB();

                if (!isCreated)
                    return;
            }

            // The listing is rewritten on every click, so it follows the current checkboxes.
            this.UpdateJOB();

            OpenFileNotepad(jobFile_path);
        }

        private void btnView_Click(object sender, EventArgs e)
        {
            string hstFile_path = null;
            // The catch covers failures to start the configured editor as well as file checks.
            try
            {
                hstFile_path = folder_path + "\\" + project_name + ".HST";
                if (File.Exists(hstFile_path))
                {
                    OpenFileNotepad(hstFile_path);
                }
                else
                {
                    MessageBox.Show("Manuscript file not found in - " + folder_path);
                }
            }
            catch
            {
                MessageBox.Show("Error opening Manuscript file in - " + folder_path);
            }
        }

        private void btnAssemble_Click(object sender, EventArgs e)
        {
            // Same preparation as the Title Page button, so the job text used as the title page is
            // current.
            string jobFile_path = this.folder_path + "\\" + this.project_name + ".job";

            if (!File.Exists(jobFile_path))
            {
                bool isCreated = this.CreateJOB();

                if (!isCreated)
                    return;
            }

            this.UpdateJOB();

            this.TableOfContents();
        }

        private void TableOfContents()
        {
            // Reads back the job file that UpdateJOB has just written.
            string jobFile_path = this.folder_path + "\\" + this.project_name + ".job";

            TextReader tr = new StreamReader(jobFile_path);
            string job_data = tr.ReadToEnd();
            tr.Close();
            tr.Dispose();

            string[] observation_split = { "# OBSERVATIONS" };
            // Keeps only the text before the "# OBSERVATIONS" header; if the header is absent,
            // Split returns the whole text as element 0.
            string[] observation_arr = job_data.Split(observation_split, System.StringSplitOptions.None);
            job_data = observation_arr[0];

            // UpdateJOB puts two CRLFs before the header, so these two trims take exactly those
            // off again.
            if (job_data.EndsWith("\r\n"))
                job_data = job_data.Substring(0, job_data.Length - 2);

            if (job_data.EndsWith("\r\n"))
                job_data = job_data.Substring(0, job_data.Length - 2);

            // The job file is saved back with the title text alone, dropping the file listing.
            SaveToFile(job_data, jobFile_path);

            // total_pages has to be set before any CreatePageNumber call, because every "Page n of
            // m" header reads it. It counts the title, contents and section pages and the pages of
            // the checked report files.
            this.CountPages();

            // Page 1 is the title page; the increment makes the table of contents page 2.
            string firstPage = this.CreatePageNumber("", 1);
            page_count++;
            job_data = firstPage + job_data;
            job_data += "\f" + "\r\n";

            string toc = this.CreatePageNumber("", this.page_count);
            toc += "                              TABLE OF CONTENTS" + "\r\n";
            toc += "\r\n";
            toc += "\r\n";

            // Entries under each section are numbered from 1, e.g. 1.1 and 1.2, then 2.1 onward
            // once reset.
            int section_number = 1;
            // Order matters: the section page takes the next page number, then each entry points
            // at the page after the current one, so the table must be built in manuscript order.
            toc += this.CreateOBSSection();
            // Each entry is added both to the table of contents and to its section page, so both
            // list the same pages.
            string t_o_c = this.BuildTOCString(".OBS", "Raw Measurements (.OBS)", this.chkOBS.Checked, 1, ref section_number);
            observation_section += t_o_c;
            toc += t_o_c;
            t_o_c = this.BuildTOCString(".CTL", "Control Points (.CTL)", this.chkCTL.Checked, 1, ref section_number);
            observation_section += t_o_c;
            toc += t_o_c;
            toc += this.CreateANALYSISSection();
            section_number = 1;
            t_o_c = this.BuildTOCString(".GEN", "Preliminary Analysis (.GEN)", this.chkGEN.Checked, 2, ref section_number);
            analysis_section += t_o_c;
            toc += t_o_c;
            t_o_c = this.BuildTOCString(".1D", "Vertical Adjustments (.1D)", this.chk1D.Checked, 2, ref section_number);
            analysis_section += t_o_c;
            toc += t_o_c;
            t_o_c = this.BuildTOCString(".2D", "Horizontal Adjustments (.2D)", this.chk2D.Checked, 2, ref section_number);
            analysis_section += t_o_c;
            toc += t_o_c;
            t_o_c = this.BuildTOCString(".LSA", "Redundant Horizontal Measurements (.LSA)", this.chkLSA.Checked, 2, ref section_number);
            analysis_section += t_o_c;
            toc += t_o_c;
            t_o_c = this.BuildTOCString(".2SD", "Horizontal Standar Deviations (.2SD)", this.chk2SD.Checked, 2, ref section_number);
            analysis_section += t_o_c;
            toc += t_o_c;
            t_o_c = this.BuildTOCString(".COR", "Adjusted XY Coordinates (.COR)", this.chkCOR.Checked, 2, ref section_number);
            analysis_section += t_o_c;
            toc += t_o_c;
            t_o_c = this.BuildTOCString(".GEO", "Adjusted Latitude/Longitude (.GEO)", this.chkGEO.Checked, 2, ref section_number);
            analysis_section += t_o_c;
            toc += t_o_c;
            t_o_c = this.BuildTOCString(".XYZ", "Calculated XYZ Coordinates (.XYZ)", this.chkXYZ.Checked, 2, ref section_number);
            analysis_section += t_o_c;
            toc += t_o_c;
            t_o_c = this.BuildTOCString(".SOE", "Alignment Reference & Elevations (.SOE)", this.chkSOE.Checked, 2, ref section_number);
            analysis_section += t_o_c;
            toc += t_o_c;
            t_o_c = this.BuildTOCString(".SUM", "Reduction Summary (.SUM)", this.chkSUM.Checked, 2, ref section_number);
            analysis_section += t_o_c;
            toc += t_o_c;
            t_o_c = this.BuildTOCString(".RED", "Reduction Report (.RED)", this.chkRED.Checked, 2, ref section_number);
            analysis_section += t_o_c;
            toc += t_o_c;

            // A form feed ends the table of contents and each section page.
            toc += "\f" + "\r\n";
            observation_section += "\f" + "\r\n";
            analysis_section += "\f" + "\r\n";

            // The markers left by the section methods now take the finished section pages, whose
            // entry lists were only known after all files were paged.
            manuscript_part = manuscript_part.Replace("74hy8uapc-", observation_section);
            manuscript_part = manuscript_part.Replace("98uipjax82", analysis_section);

            job_data += toc;
            job_data += manuscript_part;

            // Reset so a second Assemble click starts numbering and the body afresh.
            page_count = 1;
            manuscript_part = "";

            string hst_path = this.folder_path + "\\" + this.project_name + ".HST";
            SaveToFile(job_data, hst_path);
            OpenFileNotepad(hst_path);
        }

        /// <summary>
        /// Takes the next page number for the observations section page and leaves a marker in the
        /// body where that page will go.
        /// </summary>
        private string CreateOBSSection()
        {
            page_count++;

            string section = "";

            section = CreatePageNumber("", page_count);
            section += "                                 SECTION" + "\r\n" + "\r\n" + "\r\n" + "\r\n";
            // Pads the heading with dots so the page number ends at column 65; for page 3 the text
            // is padded to 64 characters and "3" is added.
            section += this.AddCharacters("           1 OBSERVATIONS", (65 - page_count.ToString().Length), '.', true) + page_count.ToString() + "\r\n";
            // Overwrites any text left from an earlier assembly.
            observation_section = section;
            manuscript_part += "74hy8uapc-";

            string TOC = "          1 OBSERVATIONS";
            TOC = this.AddCharacters(TOC, (65 - page_count.ToString().Length), '.', true);
            TOC += page_count.ToString();
            TOC += "\r\n";

            return TOC;
        }

        /// <summary>
        /// Same as CreateOBSSection for the analysis section; it runs after the observation files
        /// are paged, so its page number follows them.
        /// </summary>
        private string CreateANALYSISSection()
        {
            page_count++;

            string section = "";

            section = CreatePageNumber("", page_count);
            section += "                                 SECTION" + "\r\n" + "\r\n" + "\r\n" + "\r\n";
            section += this.AddCharacters("           2 ANALYSIS", (65 - page_count.ToString().Length), '.', true) + page_count.ToString() + "\r\n";
            analysis_section = section;
            manuscript_part += "98uipjax82";


            string TOC = "          2 ANALYSIS";
            TOC = this.AddCharacters(TOC, (65 - page_count.ToString().Length), '.', true);
            TOC += page_count.ToString();
            TOC += "\r\n";

            return TOC;
        }

        private int CountCheckboxes()
        {
            int count = 0;

            foreach (Control c in panel1.Controls)
            {
                CheckBox chk = null;
                try
                {
                    chk = (CheckBox)c;

                    if (chk.Checked)
                        count += 1;
                }
                catch { }
            }

            return count;
        }

        /// <summary>
        /// The entry's page number is page_count + 1 because the file's first page has not been
        /// made yet; AddPageBreaks then advances page_count past all its pages.
        /// </summary>
        private string BuildTOCString(string extension, string extra, bool include, int section_number1, ref int section_number2)
        {
            if (include)
            {
                int pn = this.page_count + 1;
                // Builds e.g. "1.2 Control Points (.CTL)" indented, then dot-padded so the page
                // number ends at column 65.
                string toc = "             " + section_number1.ToString() + "." + section_number2.ToString() + " " + extra;
                toc = this.AddCharacters(toc, (65 - pn.ToString().Length), '.', true);
                toc += pn.ToString();
                toc += "\r\n";

                // The counter is passed by ref so the caller's next entry gets the next number; it
                // only advances for checked files.
                section_number2 += 1;
                // An entry is still listed for a checked file whose project-named file is missing,
                // though AddPageBreaks then adds no pages.
                manuscript_part += AddPageBreaks(extension, " " + extra);
                return toc;
            }
            else
                return "";
        }

        /// <summary>
        /// Splits the file into pages of line_per_page lines, each with a header naming the file
        /// and ending in a form feed.
        /// </summary>
        private string AddPageBreaks(string extension, string title)
        {
            int line_per_page = this.line_per_page;
            string file_path = this.folder_path + "\\" + this.project_name + extension;

            if (File.Exists(file_path))
            {
                string beginning_text = "";
                int line_count = 0;

                TextReader tr = new StreamReader(file_path);
                string line = null;
                string whole_string = "";
                while ((line = tr.ReadLine()) != null)
                {
                    line_count++;
                    line += "\r\n";
                    whole_string += line;
                    if (line_count >= line_per_page)
                    {
                        line_count = 0;
                        this.page_count++;
                        whole_string += "\f";
                        whole_string += "\r\n";
                        string page_number = this.CreatePageNumber(title, this.page_count);
                        page_number += "\r\n";
                        // The header goes in front of the lines gathered for this page, after
                        // page_count has been advanced to that page's number.
                        whole_string = page_number + whole_string;
                        beginning_text += whole_string;
                        whole_string = "";
                    }
                }

                // Closes a partly filled last page; a file of exactly 90 lines ends with
                // line_count 0 and gets no empty extra page.
                if (line_count != 0)
                {
                    whole_string += "\f";
                    whole_string += "\r\n";
                    this.page_count++;
                    string page_number = this.CreatePageNumber(title, this.page_count);
                    page_number += "\r\n";
                    whole_string = page_number + whole_string;
                    beginning_text += whole_string;
                }

                tr.Close();
                tr.Dispose();

                return beginning_text;
            }
            else
                return "";

        }

        /// <summary>
        /// Makes a header of six blank lines then one 74-character line: the title left-aligned and
        /// "Page n of m " at the right end.
        /// </summary>
        private string CreatePageNumber(string title, int page_number)
        {
            string pn = "Page " + page_number.ToString() + " of " + this.total_pages.ToString() + " ";
            // For "Page 3 of 20 " (13 characters) the title is padded with spaces to 61, so the
            // line is 74 long.
            title = this.AddCharacters(title, (74 - pn.Length), ' ', true);
            title += pn;
            string page_num = "";
            page_num += "\r\n" + "\r\n" + "\r\n" + "\r\n" + "\r\n" + "\r\n";
            page_num += title + "\r\n";
            return page_num;
        }

        private void CountPages()
        {
            // The title page, the table of contents and the two section pages.
            this.total_pages = 4;
            // Uses the same checkbox states and file paths as the table, so the total matches the
            // pages AddPageBreaks makes.
            this.CountPage(".OBS", chkOBS.Checked);
            this.CountPage(".CTL", chkCTL.Checked);
            this.CountPage(".GEN", chkGEN.Checked);
            this.CountPage(".1D", chk1D.Checked);
            this.CountPage(".2D", chk2D.Checked);
            this.CountPage(".LSA", chkLSA.Checked);
            this.CountPage(".2SD", chk2SD.Checked);
            this.CountPage(".COR", chkCOR.Checked);
            this.CountPage(".GEO", chkGEO.Checked);
            this.CountPage(".XYZ", chkXYZ.Checked);
            this.CountPage(".SOE", chkSOE.Checked);
            this.CountPage(".SUM", chkSUM.Checked);
            this.CountPage(".RED", chkRED.Checked);
        }

        /// <summary>
        /// Counts pages with the same 45-line rule as AddPageBreaks; a checked file that does not
        /// exist adds nothing.
        /// </summary>
        private void CountPage(string extension, bool included)
        {
            if (included)
            {
                string path = this.folder_path + "\\" + this.project_name + extension;
                if (File.Exists(path))
                {
                    TextReader tr = new StreamReader(path);

                    string line = null;
                    int line_count = 0;
                    while ((line = tr.ReadLine()) != null)
                    {
                        line_count++;
                        // A counter reset at each full page, so 100 lines add 2 pages here and 1
                        // for the remainder below.
                        if (line_count >= this.line_per_page)
                        {
                            line_count = 0;
                            this.total_pages += 1;
                        }
                    }

                    if (line_count > 0)
                        this.total_pages += 1;

                    tr.Close();
                    tr.Dispose();
                }
            }
        }

        /// <summary>
        /// Pads data to total_size with character, appending when direction is true and prepending
        /// otherwise; longer data is left unchanged since the loop count is then negative.
        /// </summary>
        private string AddCharacters(string data, int total_size, char character, bool direction)
        {
            int number_of_characters = total_size - data.Length;
            for (int i = 0; i < number_of_characters; i++)
            {
                if (direction)
                    data = data + character;
                else
                    data = character + data;
            }
            return data;
        }

        /// <summary>
        /// Replaces everything from the "# OBSERVATIONS" header onward with a fresh listing, so
        /// repeated calls do not stack up.
        /// </summary>
        private void UpdateJOB()
        {
            string jobFile_path = this.folder_path + "\\" + this.project_name + ".job";

            TextReader tr = new StreamReader(jobFile_path);
            string job_data = tr.ReadToEnd();
            tr.Close();
            tr.Dispose();

            string[] observation_split = { "# OBSERVATIONS" };
            string[] observation_arr = job_data.Split(observation_split, System.StringSplitOptions.None);
            job_data = observation_arr[0];

            if (job_data.EndsWith("\r\n"))
                job_data = job_data.Substring(0, job_data.Length - 2);

            if (job_data.EndsWith("\r\n"))
                job_data = job_data.Substring(0, job_data.Length - 2);


            // Lists each checked file as its full path followed by its description; files not
            // chosen or not found add nothing.
            string job_update = "\r\n" + "\r\n" + "# OBSERVATIONS" + "\r\n";
            job_update += this.BuildJobUpdateString(".OBS", " Raw Measurements (.OBS)" + "\r\n", this.chkOBS.Checked);
            job_update += this.BuildJobUpdateString(".CTL", " Control Points (.CTL)" + "\r\n", this.chkCTL.Checked);
            job_update += "# ANALYSIS" + "\r\n";
            job_update += this.BuildJobUpdateString(".GEN", " Preliminary Analysis (.GEN)" + "\r\n", this.chkGEN.Checked);
            job_update += this.BuildJobUpdateString(".1D", " Vertical Adjustments (.1D)" + "\r\n", this.chk1D.Checked);
            job_update += this.BuildJobUpdateString(".2D", " Horizontal Adjustments (.2D)" + "\r\n", this.chk2D.Checked);
            job_update += this.BuildJobUpdateString(".LSA", " Redundant Horizontal Measurements (.LSA)" + "\r\n", this.chkLSA.Checked);
            job_update += this.BuildJobUpdateString(".2SD", " Horizontal Standar Deviations (.2SD)" + "\r\n", this.chk2SD.Checked);
            job_update += this.BuildJobUpdateString(".COR", " Adjusted XY Coordinates (.COR)" + "\r\n", this.chkCOR.Checked);
            job_update += this.BuildJobUpdateString(".GEO", " Adjusted Latitude/Longitude (.GEO)" + "\r\n", this.chkGEO.Checked);
            job_update += this.BuildJobUpdateString(".XYZ", " Calculated XYZ Coordinates (.XYZ)" + "\r\n", this.chkXYZ.Checked);
            job_update += this.BuildJobUpdateString(".SOE", " Alignment Reference & Elevations (.SOE)" + "\r\n", this.chkSOE.Checked);
            job_update += this.BuildJobUpdateString(".SUM", " Reduction Summary (.SUM)" + "\r\n", this.chkSUM.Checked);
            job_update += this.BuildJobUpdateString(".RED", " Reduction Report (.RED)" + "\r\n", this.chkRED.Checked);

            // Two CRLFs always separate the kept text from the header, which TableOfContents
            // relies on when trimming.
            job_data += job_update;

            this.SaveToFile(job_data, jobFile_path);
        }

        /// <summary>
        /// Returns e.g. "D:\jobs\Site.OBS Raw Measurements (.OBS)" plus CRLF for a checked file, or
        /// an empty string.
        /// </summary>
        private string BuildJobUpdateString(string extension, string extra, bool include)
        {
            string path = "";
            if (include)
            {
                path = GetPathFromExtension(extension);
                if (path != "")
                    path += extra;
            }
            return path;
        }

        /// <summary>
        /// Returns the project-named path whenever any file with the extension is present in the
        /// folder, or an empty string if none is.
        /// </summary>
        private string GetPathFromExtension(string extension)
        {
            string file_path = "";
            if (this.GetFileList(extension))
            {
                file_path = this.folder_path + "\\" + this.project_name + extension;
            }
            return file_path;
        }

        /// <summary>
        /// Writes the text of the DefaultJob node from EFB_Settings.xml in the program's folder as
        /// the new job file.
        /// </summary>
        private bool CreateJOB()
        {
            try
            {
                //path to xml file
                string xmlPath = System.Windows.Forms.Application.StartupPath;
                xmlPath += "\\EFB_Settings.xml";
                XmlDocument xmldoc = new XmlDocument();
                // A missing settings file or node throws, and the catch turns that into a message
                // and false, so callers stop.
                xmldoc.Load(xmlPath);

                XmlNode jobNode = xmldoc.SelectSingleNode("EFBMetaData/EFBPForm/DefaultSettings/DefaultJob");
                string default_job = jobNode.InnerText;

                //create JOB file parameters
                string file_path = folder_path + "\\" + project_name + ".job";

                //Save string needed to create Job file
                this.SaveToFile(default_job, file_path);
            }
            catch
            {
                MessageBox.Show("An error occurred while creating the JOB file.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// CreateText creates the file or overwrites an existing one, so the saved text replaces
        /// the whole file.
        /// </summary>
        private void SaveToFile(string string_to_save, string textfile_fullpath)
        {
            FileInfo fileInfo = new FileInfo(textfile_fullpath);
            System.IO.StreamWriter swt = fileInfo.CreateText();
            swt.Write(string_to_save);
            swt.Flush();
            swt.Close();
            swt = null;
            fileInfo = null;
        }

        private void OpenFileNotepad(string target_file)
        {
            // The editor program comes from the TextEditor node of the application's settings XML,
            // not from the file's association.
            ProcessStartInfo processStartInfo = new ProcessStartInfo
            {
                FileName = Program.App.Settings_XML.SelectSingleNode("/EFBMetaData/EFBPForm/DefaultSettings/TextEditor").InnerText,
                Arguments = "\"" + target_file.Replace('\\', System.IO.Path.DirectorySeparatorChar) + "\""
            };
            // Starts the editor without waiting, so the form stays usable while the file is open.
            Process.Start(processStartInfo);
        }

    }
}
