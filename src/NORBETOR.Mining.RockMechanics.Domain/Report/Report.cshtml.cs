namespace NORBETOR.Mining.RockMechanics.Domain.Report
{
    using System;
    using System.Linq;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.0.0.341")]
    public class Report : RazorBase<ReportModel>
    {
        public override void Execute()
        {

WriteLiteral("\r\n<!DOCTYPE html>\r\n<html");

WriteLiteral(" lang='en'");

WriteLiteral(">\r\n<head>\r\n    <meta");

WriteLiteral(" charset='UTF-8'");

WriteLiteral(">\r\n    <title>");

      Write(Model.ApplicationName);

WriteLiteral("</title>\r\n\r\n    <style>");

      Write(LoadEmbeddedResource("NORBETOR.Mining.RockMechanics.Domain.Report.lib.bootstrap.min.css"));

WriteLiteral("</style>\r\n    <style>");

      Write(LoadEmbeddedResource("NORBETOR.Mining.RockMechanics.Domain.Report.lib.report.css"));

WriteLiteral("</style>\r\n\r\n    <script>");

       Write(LoadEmbeddedResource("NORBETOR.Mining.RockMechanics.Domain.Report.lib.jquery-3.4.1.slim.min.js"));

WriteLiteral("</script>\r\n    <script>");

       Write(LoadEmbeddedResource("NORBETOR.Mining.RockMechanics.Domain.Report.lib.popper.min.js"));

WriteLiteral("</script>\r\n    <script>");

       Write(LoadEmbeddedResource("NORBETOR.Mining.RockMechanics.Domain.Report.lib.bootstrap.min.js"));

WriteLiteral(@"</script>
</head>
<body class=""m-1"">
    <header>
        <div class=""container"">
            <h1 class=""h3"">");

                       Write(Model.ApplicationName);

WriteLiteral("</h1>\r\n        </div>\r\n    </header>\r\n\r\n    <main>\r\n        <div class=\"container\">\r\n            <div class=\"row\">\r\n                <div class=\"col\"><hr></div>\r\n            </div>\r\n\r\n            <div class=\"row\">\r\n                <div class=\"col\">\r\n                    <h1 class=\"h4\">Limitations</h1>\r\n                    <p>The software is intended for the static design of rock reinforcement (cables and rockbolts) against estimated deadweight rock loads. It does not consider ground deformations or more complex loading mechanisms. Also, this design methodology does not consider surface support for the ground between rockbolts. This method was developed through experience in weak rock mass “hard rock” mines, at shallow to moderate depths. In the US it has been successfully implemented at depths less than 4000 ft below ground surface. The applicability of this design methodology outside these conditions has not been assessed. The user should consult available published surface support design methodologies for such guidance.</p>\r\n                </div>\r\n            </div>\r\n\r\n            <div class=\"row\">\r\n                <div class=\"col\"><hr></div>\r\n            </div>\r\n\r\n            <!-- Project Settings -->\r\n");

             if (Model != null && Model.InputParameters != null)
            {
                if (!string.IsNullOrWhiteSpace(Model.InputParameters.ProjectName) || !string.IsNullOrWhiteSpace(Model.InputParameters.Location) || !string.IsNullOrWhiteSpace(Model.InputParameters.Designer) || !string.IsNullOrWhiteSpace(Model.InputParameters.Notes))
                {

WriteLiteral("                <div class=\"row\">\r\n                    <div class=\"col\">\r\n                        <table class=\'table table-sm table-striped table-bordered w-auto\'>\r\n                            <caption>Project settings</caption>\r\n");

                                 if (!string.IsNullOrWhiteSpace(Model.InputParameters.ProjectName))
                                {

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Name</th>
                                    <td class=""align-middle text-nowrap"">");

                                                                   Write(Model.InputParameters.ProjectName);

WriteLiteral("</td>\r\n                                </tr>\r\n");

                                }

WriteLiteral("                            ");

                             if (!string.IsNullOrWhiteSpace(Model.InputParameters.Location))
                            {

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Location</th>
                                    <td class=""align-middle text-nowrap"">");

                                                                   Write(Model.InputParameters.Location);

WriteLiteral("</td>\r\n                                </tr>\r\n");

                                }

WriteLiteral("                            ");

                             if (!string.IsNullOrWhiteSpace(Model.InputParameters.Designer))
                            {

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Designer</th>
                                    <td class=""align-middle text-nowrap"">");

                                                                   Write(Model.InputParameters.Designer);

WriteLiteral("</td>\r\n                                </tr>\r\n");

                                }

WriteLiteral("                            ");

                             if (!string.IsNullOrWhiteSpace(Model.InputParameters.Notes))
                            {

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-top text-nowrap text-right"">Notes</th>
                                    <td class=""align-middle"">");

                                                         Write(Model.InputParameters.Notes);

WriteLiteral("</td>\r\n                                </tr>\r\n");

                                }

WriteLiteral(@"                        </table>
                    </div>
                </div>                
                <div class=""row"">
                    <div class=""col""><hr></div>
                </div>
");

                }
            }

WriteLiteral(@"
            <div class=""row"">
                <!-- Calculation Parameters -->
                <div class=""col"">
                    <table class='table table-sm table-striped table-bordered w-auto'>
                        <caption>Calculation parameters</caption>
                        <tr>
                            <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Method</th>
");

                             if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneHalfSpanWedge)
                            {

WriteLiteral("                                <td class=\"align-middle text-nowrap\">1/2 Span Wedge (Pakalnis, 2008)</td>\r\n");

                            }
                            else if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneThirdSpanBlock)
                            {

WriteLiteral("                                <td class=\"align-middle text-nowrap\">1/3 Span Block (Pakalnis, 2008)</td>\r\n");

                            }
                            else if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.ConeSupport)
                            {

WriteLiteral("                                <td class=\"align-middle text-nowrap\">Intersection Support (Pakalnis, 2014)</td>\r\n");

                            }

WriteLiteral(@"                        </tr>
                    </table>
                </div>

                <!-- Excavaion Parameters -->
                <div class=""col"">
                    <table class='table table-sm table-striped table-bordered w-auto'>
                        <caption>Excavation parameters</caption>
                        <tr>
                            <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Rock bulk density (");

                                                                                                                       Write(Model.DensityUnit);

WriteLiteral(")</th>\r\n                            <td class=\'align-middle text-right\'>");

                                                           Write(Model.InputParameters.RockBulkDensity.ToString("f2"));

WriteLiteral("</td>\r\n                        </tr>\r\n");

                            string cellText;
                            
                            if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneHalfSpanWedge || Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneThirdSpanBlock)
                            {

WriteLiteral(@"                            <tr>
                                <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Span width (");

                                                                                                            Write(Model.LengthUnit);

WriteLiteral(")</th>\r\n                                <td class=\'align-middle text-right\'>");

                                                               Write(Model.InputParameters.SpanWidth.ToString("f2"));

WriteLiteral("</td>\r\n                            </tr>\r\n");

                            } else if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.ConeSupport && Model.ConeOutput != null)
                            {

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Cone height (");

                                                                                                                  Write(Model.LengthUnit);

WriteLiteral(")</th>\r\n                                    <td class=\'align-middle text-right\'>");

                                        if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.ConeSupport)
                                        {
                                            cellText = Model.ConeOutput.Height.ToString("f2");
                                        }
                                        else
                                        {
                                            cellText = "";
                                        }

                                Write(cellText);

WriteLiteral("</td>\r\n                                </tr>\r\n");

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Intersection diameter (");

                                                                                                                               Write(Model.LengthUnit);

WriteLiteral(")</th>\r\n                                    <td class=\'align-middle text-right\'>");

                                        if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.ConeSupport)
                                        {
                                            cellText = Model.InputParameters.ConeDiameter.ToString("f2");
                                        }
                                        else
                                        {
                                            cellText = "";
                                        }

                                Write(cellText);

WriteLiteral("</td>\r\n                                </tr>\r\n");

                            }

WriteLiteral(@"                    </table>
                </div>
            </div>

            <div class=""row"">
                <div class=""col""><hr></div>
            </div>

            <div class=""row"">
                <!-- Support Parameters -->
                <div class=""col"">
                    <table class='table table-sm table-striped table-bordered w-auto'>
                        <caption>Support parameters</caption>
                        <thead>
                            <tr>
                                <th class=""bg-custom text-white align-middle text-nowrap text-right""></th>
");

                                 foreach (Domain.Models.SupportParameters sp in Model.InputParameters.SupportParameters)
                                {
                                    if (sp.IsEnabled)
                                    {

WriteLiteral(@"                                        <th scope=""col"" class=""bg-custom text-white text-center align-middle text-right"">");

                                                                                                                                                   Write(sp.SupportLevelString);

WriteLiteral("</th>\r\n");

                                    }
                                }

WriteLiteral(@"                            </tr>
                        </thead>
                        <tbody>
                            <tr>
                                <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Force center bolt</th>
");

                                 foreach (Domain.Models.SupportParameters sp in Model.InputParameters.SupportParameters)
                                {
                                    if (sp.IsEnabled)
                                    {

WriteLiteral(@"                                        <td class='align-middle text-right'>");

                                                                   Write(sp.IsForceCenterBolt ? "Yes" : "No");

WriteLiteral("</td>\r\n");

                                    }
                                }

WriteLiteral(@"                            </tr>
                            <tr>
                                <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Bolt length (");

                                                                                                                   Write(Model.LengthUnit);

WriteLiteral(")</th>\r\n");

                                 foreach (Domain.Models.SupportParameters sp in Model.InputParameters.SupportParameters)
                                {
                                    if (sp.IsEnabled)
                                    {

WriteLiteral(@"                                        <td class='align-middle text-right'>");

                                                                   Write(sp.BoltLength.ToString("f2"));

WriteLiteral("</td>\r\n");

                                    }
                                }

WriteLiteral("                            </tr>\r\n");

                             if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneHalfSpanWedge || Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneThirdSpanBlock)
                            {

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">In plane bolt spacing (");

                                                                                                                       Write(Model.LengthUnit);

WriteLiteral(")</th>\r\n");

                                     foreach (Domain.Models.SupportParameters sp in Model.InputParameters.SupportParameters)
                                    {
                                        if (sp.IsEnabled)
                                        {

WriteLiteral("                                            <td class=\'align-middle text-right\'>");

                                                                       Write(sp.InPlaneBoltSpacing.ToString("f2"));

WriteLiteral("</td>\r\n");

                                        }
                                    }

WriteLiteral(@"                                </tr>
");

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Out of plane bolt spacing (");

                                                                                                                           Write(Model.LengthUnit);

WriteLiteral(")</th>\r\n");

                                     foreach (Domain.Models.SupportParameters sp in Model.InputParameters.SupportParameters)
                                    {
                                        if (sp.IsEnabled)
                                        {

WriteLiteral("                                            <td class=\'align-middle text-right\'>");

                                                                       Write(sp.OutOfPlaneBoltSpacing.ToString("f2"));

WriteLiteral("</td>\r\n");

                                        }
                                    }

WriteLiteral("                                </tr>\r\n");

                            } else if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.ConeSupport)
                            {

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">X bolt spacing (");

                                                                                                               Write(Model.LengthUnit);

WriteLiteral(")</th>\r\n");

                                     foreach (Domain.Models.SupportParameters sp in Model.InputParameters.SupportParameters)
                                    {
                                        if (sp.IsEnabled)
                                        {

WriteLiteral("                                            <td class=\'align-middle text-right\'>");

                                                                       Write(sp.XBoltSpacing.ToString("f2"));

WriteLiteral("</td>\r\n");

                                        }
                                    }

WriteLiteral(@"                                </tr>
");

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Y bolt spacing (");

                                                                                                           Write(Model.LengthUnit);

WriteLiteral(")</th>\r\n");

                                     foreach (Domain.Models.SupportParameters sp in Model.InputParameters.SupportParameters)
                                    {
                                        if (sp.IsEnabled)
                                        {

WriteLiteral("                                            <td class=\'align-middle text-right\'>");

                                                                       Write(sp.YBoltSpacing.ToString("f2"));

WriteLiteral("</td>\r\n");

                                        }
                                    }

WriteLiteral("                                </tr>\r\n");

                            }

WriteLiteral(@"                            <tr>
                                <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Bolt capacity (");

                                                                                                                       Write(Model.WeightUnit);

WriteLiteral(")</th>\r\n");

                                 foreach (Domain.Models.SupportParameters sp in Model.InputParameters.SupportParameters)
                                {
                                    if (sp.IsEnabled)
                                    {

WriteLiteral(@"                                        <td class='align-middle text-right'>");

                                                                   Write(sp.BoltCapacity.ToString("f2"));

WriteLiteral("</td>\r\n");

                                    }
                                }

WriteLiteral(@"                            </tr>
                            <tr>
                                <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Bond strength (");

                                                                                                                     Write(Model.StrengthUnit);

WriteLiteral(")</th>\r\n");

                                 foreach (Domain.Models.SupportParameters sp in Model.InputParameters.SupportParameters)
                                {
                                    if (sp.IsEnabled)
                                    {

WriteLiteral(@"                                        <td class='align-middle text-right'>");

                                                                   Write(sp.BondStrength.ToString("f2"));

WriteLiteral("</td>\r\n");

                                    }
                                }

WriteLiteral(@"                            </tr>
                        </tbody>
                    </table>
                </div>
            </div>

            <div class=""row"">
                <div class=""col""><hr></div>
            </div>

            <div class=""row"">
                <div class=""col"">
                    <table class='table table-sm table-striped table-bordered w-auto'>
                        <caption>Calculation results</caption>

");

                         if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneHalfSpanWedge || Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneThirdSpanBlock)
                        {
                            if (Model.SpanOutput != null)
                            {

WriteLiteral(@"                                <thead>
                                    <tr>
                                        <th class=""bg-custom text-white align-middle text-nowrap text-right""></th>
");

                                            foreach (Domain.Models.SpanOutputParameters op in Model.SpanOutput.OutputParameters)
                                            {
                                                if (op.IsValid)
                                                {

WriteLiteral(@"                                                <th scope=""col"" class=""bg-custom text-white text-center align-middle text-right"">");

                                                                                                                                                     Write(op.SupportLevelString);

WriteLiteral("</th>\r\n");

                                                }
                                            }

WriteLiteral(@"
                                        <th scope=""col"" class=""bg-custom text-white text-center align-middle text-right"">Total</th>
                                    </tr>
                                </thead>
");

WriteLiteral(@"                                <tbody>
                                    <tr>
                                        <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Wedge height (");

                                                                                                                         Write(Model.LengthUnit);

WriteLiteral(")</th>\r\n");

                                            foreach (Domain.Models.SpanOutputParameters op in Model.SpanOutput.OutputParameters)
                                            {
                                                if (op.IsValid)
                                                {

WriteLiteral("                                                <td class=\'align-middle text-right\'>");

                                                                                                       Write(op.WedgeHeight.Value.ToString("f2"));

WriteLiteral("</td>\r\n");

                                                }
                                            }

WriteLiteral("\r\n                                        <td class=\'align-middle text-right font-weight-bold\'></td>\r\n                                    </tr>\r\n");

WriteLiteral(@"                                    <tr>
                                        <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Wedge weight</th>
");

                                            foreach (Domain.Models.SpanOutputParameters op in Model.SpanOutput.OutputParameters)
                                            {
                                                if (op.IsValid)
                                                {

WriteLiteral("                                                <td class=\'align-middle text-right\'>");

                                                                                                       Write(op.WedgeWeight.Value.ToString("f2"));

WriteLiteral("</td>\r\n");

                                                }
                                            }

WriteLiteral("\r\n                                        <td class=\'align-middle text-right font-weight-bold\'></td>\r\n                                    </tr>\r\n");

WriteLiteral(@"                                    <tr>
                                        <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Bolt quantity (");

                                                                                                                     Write(Model.LengthUnit);

WriteLiteral(")</th>\r\n");

                                            foreach (Domain.Models.SpanOutputParameters op in Model.SpanOutput.OutputParameters)
                                            {
                                                if (op.IsValid)
                                                {

WriteLiteral("                                                <td class=\'align-middle text-right\'>");

                                                                                                       Write(op.BoltQuantity);

WriteLiteral("</td>\r\n");

                                                }
                                            }

WriteLiteral("\r\n                                        <td class=\'align-middle text-right font-weight-bold\'>");

                                                                       Write(Model.SpanOutput.OutputParameters.Where(q => q.IsValid).Sum(q => q.BoltQuantity));

WriteLiteral("</td>\r\n                                    </tr>\r\n");

WriteLiteral(@"                                    <tr>
                                        <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Embedded length (");

                                                                                                                        Write(Model.LengthUnit);

WriteLiteral(")</th>\r\n");

                                            foreach (Domain.Models.SpanOutputParameters op in Model.SpanOutput.OutputParameters)
                                            {
                                                if (op.IsValid)
                                                {

WriteLiteral("                                                <td class=\'align-middle text-right\'>");

                                                                                                       Write(op.EmbeddedLength.Value.ToString("f2"));

WriteLiteral("</td>\r\n");

                                                }
                                            }

WriteLiteral("\r\n                                        <td class=\'align-middle text-right font-weight-bold\'>");

                                                                       Write(Model.SpanOutput.OutputParameters.Where(q => q.IsValid).Sum(q => q.EmbeddedLength).Value.ToString("f2"));

WriteLiteral("</td>\r\n                                    </tr>\r\n");

WriteLiteral(@"                                    <tr>
                                        <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Total effective support capacity (");

                                                                                                                                  Write(Model.WeightUnit);

WriteLiteral(")</th>\r\n");

                                            foreach (Domain.Models.SpanOutputParameters op in Model.SpanOutput.OutputParameters)
                                            {
                                                if (op.IsValid)
                                                {

WriteLiteral("                                                <td class=\'align-middle text-right\'>");

                                                                                                       Write(op.SupportCapacity.Value.ToString("f2"));

WriteLiteral("</td>\r\n");

                                                }
                                            }

WriteLiteral("\r\n                                        <td class=\'align-middle text-right font-weight-bold\'>");

                                                                       Write(Model.SpanOutput.OutputParameters.Where(q => q.IsValid).Sum(q => q.SupportCapacity).Value.ToString("f2"));

WriteLiteral("</td>\r\n                                    </tr>\r\n");

WriteLiteral(@"                                    <tr>
                                        <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Factor of safety</th>
");

                                            foreach (Domain.Models.SpanOutputParameters op in Model.SpanOutput.OutputParameters)
                                            {
                                                if (op.IsValid)
                                                {

WriteLiteral("                                                <td class=\'align-middle text-right\'>");

                                                                                                       Write(op.SafetyFactor.Value.ToString("f2"));

WriteLiteral("</td>\r\n");

                                                }
                                            }

WriteLiteral("\r\n                                        <td class=\'align-middle text-right font-weight-bold\'>");

                                                                       Write(Model.SpanOutput.OutputParameters.Where(q => q.IsValid).Sum(q => q.SafetyFactor).Value.ToString("f2"));

WriteLiteral("</td>\r\n                                    </tr>\r\n                                </tbody>\r\n");

                            }
                        } else if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.ConeSupport && Model.ConeOutput != null)
                        {

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Total effective support capacity (");

                                                                                                                                  Write(Model.WeightUnit);

WriteLiteral(")</th>\r\n                                    <td class=\"align-middle text-right\">");

                                                    Write(Model.ConeOutput.SupportCapacity.ToString("f2"));

WriteLiteral("</td>\r\n                                </tr>\r\n");

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Cone Weight (");

                                                                                                              Write(Model.WeightUnit);

WriteLiteral(")</th>\r\n                                    <td class=\"align-middle text-right\">");

                                                    Write(Model.ConeOutput.Weight.ToString("f2"));

WriteLiteral("</td>\r\n                                </tr>\r\n");

WriteLiteral(@"                                <tr>
                                    <th scope=""row"" class=""bg-custom text-white align-middle text-nowrap text-right"">Factor of Safety</th>
                                    <td class=""align-middle text-right"">");

                                                    Write(Model.ConeOutput.FactorOfSafety.ToString("f2"));

WriteLiteral("</td>\r\n                                </tr>\r\n");

                        }

WriteLiteral(@"                    </table>
                </div>
            </div>

");

             if (Model.ReportConfig.IncludeBoltDataTable)
            {

WriteLiteral(@"                <div class=""row"">
                    <div class=""col""><hr></div>
                </div>
");

WriteLiteral("                <div class=\"row\">\r\n");

                    if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneHalfSpanWedge || Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneThirdSpanBlock)
                    {
                        if (Model.SpanOutput != null && Model.SpanOutput.BoltData != null)
                        {

WriteLiteral(@"                            <div class=""col"">
                                <table class='table table-sm table-striped table-bordered w-auto'>
                                    <caption>Calculated bolt data</caption>
                                    <thead>
                                        <tr>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-left"">Bolt</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-right"">Support level</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-right"">X (");

                                                                                                               Write(Model.LengthUnit);

WriteLiteral(@")</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-right"">Bond length (");

                                                                                                                  Write(Model.LengthUnit);

WriteLiteral(@")</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-right"">Effective bolt support capacity (");

                                                                                                                           Write(Model.WeightUnit);

WriteLiteral(@")</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-right"">Effective bolt support capacity percentage</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-left"">Notes</th>
                                        </tr>
                                    </thead>
                                    <tbody>
");

                                         var orderedBoltData = Model.SpanOutput.BoltData.OrderBy(q => q.SupportLevel).ThenBy(q => q.X).ThenBy(q => q.Y);
                                        int boltNumber = 1;

                                        foreach (var d in orderedBoltData)
                                        {

WriteLiteral(@"                                                <tr>
                                                    <td class=""align-middle text-center"">");

                                                                                Write(boltNumber++);

WriteLiteral("</td>\r\n                                                    <td class=\'align-middle text-center\'>");

                                                                               Write(d.SupportLevelString);

WriteLiteral("</td>\r\n                                                    <td class=\'align-middle text-right\'>");

                                                                         Write(d.X.ToString("f2"));

WriteLiteral("</td>\r\n                                                    <td class=\'align-middle text-right\'>");

                                                                         Write(d.BondLength.ToString("f2"));

WriteLiteral("</td>\r\n                                                    <td class=\'align-middle text-right\'>");

                                                                         Write(d.BoltSupport.ToString("f2"));

WriteLiteral("</td>\r\n                                                    <td class=\'align-middle text-right\'>");

                                                                         Write(d.BoltSupportPercentage.ToString("f0"));

WriteLiteral("%</td>\r\n                                                    <td class=\'align-middle text-left\'>");

                                                                             Write(d.Notes);

WriteLiteral("</td>\r\n                                                </tr>\r\n");

                                        }

WriteLiteral(@"
                                    </tbody>
                                </table>
                            </div>
");

                        }
                        else
                        {

WriteLiteral("                            <div class=\"col\">\r\n                                <p>No bolt data</p>\r\n                            </div>\r\n");

                        }
                    }
                    else if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.ConeSupport)
                    {
                        if (Model.ConeOutput != null && Model.ConeOutput.DataFrames != null)
                        {

WriteLiteral(@"                            <div class=""col"">
                                <table class='table table-sm table-striped table-bordered w-auto'>
                                    <caption>Calculated bolt data</caption>

                                    <thead>
                                        <tr>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-center"">Bolt</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-center"">Support level</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-center"">X (");

                                                                                                               Write(Model.LengthUnit);

WriteLiteral(@")</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-center"">Y (");

                                                                                                               Write(Model.LengthUnit);

WriteLiteral(@")</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-center"">Bond length (");

                                                                                                                  Write(Model.LengthUnit);

WriteLiteral(@")</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-center"">Effective bolt support capacity (");

                                                                                                                           Write(Model.WeightUnit);

WriteLiteral(@")</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-center"">Effective bolt support capacity percentage</th>
                                            <th scope=""col"" class=""bg-custom text-white align-middle text-center"">Notes</th>
                                        </tr>
                                    </thead>
                                    <tbody>
");

                                         var orderedDataFrames = Model.ConeOutput.DataFrames.OrderBy(q => q.SupportLevel).ThenBy(q => q.X).ThenBy(q => q.Y);
                                        int boltNumber = 1;

                                        foreach (var d in orderedDataFrames)
                                        {

WriteLiteral(@"                                                <tr>
                                                    <td class=""align-middle text-center"">");

                                                                                Write(boltNumber++);

WriteLiteral("</td>\r\n                                                    <td class=\'align-middle text-center\'>");

                                                                               Write(d.SupportLevelString);

WriteLiteral("</td>\r\n                                                    <td class=\'align-middle text-right\'>");

                                                                         Write(d.X.ToString("f2"));

WriteLiteral("</td>\r\n                                                    <td class=\'align-middle text-right\'>");

                                                                         Write(d.Y.ToString("f2"));

WriteLiteral("</td>\r\n                                                    <td class=\'align-middle text-right\'>");

                                                                         Write(d.BondLength.ToString("f2"));

WriteLiteral("</td>\r\n                                                    <td class=\'align-middle text-right\'>");

                                                                         Write(d.BoltSupport.ToString("f2"));

WriteLiteral("</td>\r\n                                                    <td class=\'align-middle text-right\'>");

                                                                         Write(d.BoltSupportPercentage.ToString("f0"));

WriteLiteral("%</td>\r\n                                                    <td class=\'align-middle text-left\'>");

                                                                             Write(d.Notes);

WriteLiteral("</td>\r\n                                                </tr>\r\n");

                                        }

WriteLiteral(@"
                                    </tbody>
                                </table>
                            </div>
");

                        }
                        else
                        {

WriteLiteral("                            <div class=\"col\">\r\n                                <p>No bolt data</p>\r\n                            </div>\r\n");

                        }
                    }

WriteLiteral("                </div>\r\n");

            }

WriteLiteral("\r\n");

             if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneHalfSpanWedge || Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.OneThirdSpanBlock)
            {

WriteLiteral(@"                <div class=""row"">
                    <div class=""col""><hr></div>
                </div>
");

WriteLiteral(@"                <div class=""row"">
                    <div class=""col"">
                        <figure class=""figure"">
                            <figcaption class=""figure-caption"" style=""font-size: 1rem; font-weight: bold"">Ground support chart</figcaption>
                            <img class=""figure-img img-fluid rounded"" alt=""A chart representing the output of the 1/2 span support calculation."" ");

                                                                                                      Write("src=data:image/png;base64," + Model.groundSupportChartImage);

WriteLiteral(@" />
                        </figure>
                    </div>
                </div>
");

            }
            else if (Model.InputParameters.CalculationMethod == Domain.Enums.CalculationMethod.ConeSupport)
            {

WriteLiteral(@"                <div class=""row"">
                    <div class=""col""><hr></div>
                </div>
");

WriteLiteral(@"                <div class=""row"">
                    <div class=""col"">
                        <figure class=""figure"">
                            <figcaption class=""figure-caption"" style=""font-size: 1rem; font-weight: bold"">Intersection support chart (2D)</figcaption>
                            <img class=""figure-img img-fluid rounded"" alt=""A two-dimensional chart representing the output of the intersection support calculation."" ");

                                                                                                                       Write("src=data:image/png;base64," + Model.cone2dChartImage);

WriteLiteral(@" />
                        </figure>
                    </div>
                </div>
");

WriteLiteral(@"                <div class=""row"">
                    <div class=""col""><hr></div>
                </div>
");

WriteLiteral(@"                <div class=""row"">
                    <div class=""col"">
                        <figure class=""figure"">
                            <figcaption class=""figure-caption"" style=""font-size: 1rem; font-weight: bold"">Intersection support chart (3D)</figcaption>
                            <img class=""figure-img img-fluid rounded"" alt=""A three-dimensional chart representing the output of the intersection support calculation."" ");

                                                                                                                         Write("src=data:image/png;base64," + Model.cone3dChartImage);

WriteLiteral(@" />
                        </figure>
                    </div>
                </div>
");

            }

WriteLiteral("\r\n");

             if (Model.ReportConfig.IncludeSensitivityAnalysisChart)
            {

WriteLiteral(@"                <div class=""row"">
                    <div class=""col""><hr></div>
                </div>
");

WriteLiteral(@"                <div class=""row"">
                    <div class=""col"">
                        <figure class=""figure"">
                            <figcaption class=""figure-caption"" style=""font-size: 1rem; font-weight: bold"">Sensitivity analysis chart - ");

                                                                                           Write(Model.SensitivityAnalysisType);

WriteLiteral("</figcaption>\r\n                            <img class=\"figure-img img-fluid rounded\" ");

                                                                 Write("alt='A chart representing the output of the sensitivity analysis calculation for (" + Model.SensitivityAnalysisType + ").'");

WriteLiteral(" ");

                                                                 Write("src=data:image/png;base64," + Model.sensitivityAnalysisChartImage);

WriteLiteral(@" />
                        </figure>
                    </div>
                </div>
");

            }

WriteLiteral("\r\n");

             if (Model.ReportConfig.IncludeSensitivityAnalysisTable)
            {

WriteLiteral(@"                <div class=""row"">
                    <div class=""col""><hr></div>
                </div>
");

WriteLiteral(@"                <div class=""row"">
                    <div class=""col"">
                        <table class='table table-sm table-striped table-bordered w-auto'>
                            <caption>Sensitivity analysis data table - ");

                                                                Write(Model.SensitivityAnalysisType);

WriteLiteral(@"</caption>
                            <thead>
                                <tr>
                                    <th scope=""col"" class=""bg-custom text-white align-middle text-center"">Value</th>
                                    <th scope=""col"" class=""bg-custom text-white align-middle text-center"">Factor of safety</th>
                                </tr>
                            </thead>
                            <tbody>
");

                                 foreach (var item in Model.SensitivityAnalysisData.OrderBy(q => q.Item1))
                                {

WriteLiteral(@"                                    <tr>
                                        <td class=""align-middle text-right"">");

                                                                Write(item.Item1.ToString("f2"));

WriteLiteral("</td>\r\n                                        <td class=\'align-middle text-right\'>");

                                                                       Write(item.Item2.ToString("f2"));

WriteLiteral("</td>\r\n                                    </tr>\r\n");

                                }

WriteLiteral(@"                            </tbody>
                        </table>
                    </div>
                </div>
");

            }

WriteLiteral(@"        </div>
    </main>
</body>
</html>
");

        }
    }
}
