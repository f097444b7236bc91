/*
 * Turns a stored document into print DTOs and sends them, together with the company record, to a
 * report for printing. PrintDocument and PrintPalletLabels both load the document through
 * FindDocument, which eagerly includes the related entities, and then flatten it with
 * MakeDocumentPrintDto. PrintPackagingLabel instead prints a DTO supplied by the caller. Each
 * public method resolves the report file by id and throws if it is missing. Each then gets an
 * IReportManager from the static ServiceLocator rather than the constructor and passes a
 * dictionary of named data sets to its Print method.
 */
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.Extensions.Logging;
using Reporting;
using Reporting.Interfaces;
using Shared.Common.Dtos;
using Shared.Common.Dtos.Print;
using Shared.Data.Entities;
using Shared.DI.Infrastructure;
using Shared.Interfaces;
using Shared.QR;

namespace Shared.Client.Services;

public class DocumentPrintingService
{
    private readonly ICompanyService _companyService;
    private readonly IDocumentService _documentService;
    private readonly IReportFileService _reportFileService;

    public DocumentPrintingService(ICompanyService companyService, IDocumentService documentService, IReportFileService reportFileService)
    {
        _companyService = companyService;
        _documentService = documentService;
        _reportFileService = reportFileService;
    }

    /// <summary>
    /// Loads the document with the dotted include paths below so the navigation properties read by
    /// MakeDocumentPrintDto are populated. DocumentStatus must stay in this list because its Code
    /// is read without a null check. The Country path backs DeliveryCustomerAddress.Country.Name,
    /// which is dereferenced directly once the address itself is present.
    /// </summary>
    private async Task<Document> FindDocument(Guid documentId)
    {
        var includes = new[]
        {
            nameof(Document.Customer),
            nameof(Document.DeliveryCustomerAddress),
            $"{nameof(Document.DeliveryCustomerAddress)}.{nameof(Document.DeliveryCustomerAddress.Country)}",
            nameof(Document.DestinationLocation),
            nameof(Document.DocumentLines),
            $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.Product)}",
            $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.UOM)}",
            $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.Product)}.{nameof(DocumentLine.Product.EggProductionSystem)}",
            $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.Product)}.{nameof(DocumentLine.Product.EggGrade)}",
            $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.ProductPackaging)}",
            $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.DocumentLineAllocations)}",
            $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.DocumentLineAllocations)}.{nameof(DocumentLineAllocation.DestinationHandlingUnit)}",
            $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.DocumentLineAllocations)}.{nameof(DocumentLineAllocation.Product)}",
            $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.DocumentLineAllocations)}.{nameof(DocumentLineAllocation.Lot)}",
            $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.DocumentLineAllocations)}.{nameof(DocumentLineAllocation.Lot)}.{nameof(DocumentLineAllocation.Lot.TradeLot)}",
            $"{nameof(Document.DocumentLines)}.{nameof(DocumentLine.DocumentLineAllocations)}.{nameof(DocumentLineAllocation.UOM)}",
            nameof(Document.DocumentStatus),
            nameof(Document.DocumentType),
            nameof(Document.Driver),
            nameof(Document.OriginLocation),
            $"{nameof(Document.OriginLocation)}.{nameof(Document.OriginLocation.Parent)}",
            nameof(Document.Supplier),
            nameof(Document.Vehicle),
        };

        // Both public callers treat a null result as "not found" and throw.
        return await _documentService.FindByIdAsync(documentId, includes);
    }

    /// <summary>
    /// Builds the print-only view of a document. Header, origin, destination, driver, vehicle and
    /// carrier names come from the document's own copied fields rather than from the loaded
    /// entities. Customer and supplier codes and VAT numbers, the delivery address and
    /// handling-unit product details fall back to empty strings when their navigation is null.
    /// Every handling unit DTO points back to the returned DTO through OriginDocument, so the
    /// resulting graph is cyclic.
    /// </summary>
    private DocumentPrintDto MakeDocumentPrintDto(Document document)
    {
        // Replaces a null line collection on the loaded entity itself, so the loop and the
        // projection below can enumerate without null checks; this mutates the entity passed in.
        document.DocumentLines ??= new List<DocumentLine>();

        var documentDto = new DocumentPrintDto
        {
            DocumentTypeCode = document.DocumentType?.Code ?? string.Empty,
            SeriesCode = document.SeriesCode,
            Number = document.Number,
            DocumentStatusCode = document.DocumentStatus.Code,
            Date = document.Date,
            DispatchDate = document.DispatchDate,
            Barcode = document.Barcode,

            OriginLocation = new LocationPrintDto
            {
                Name = document.OriginLocationName,
                Address = new AddressPrintDto
                {
                    Street = document.OriginLocationAddress,
                    City = document.OriginLocationCity,
                    PostalCode = document.OriginLocationPostalCode,
                    CountryName = document.OriginLocationCountryName,
                }
            },
            DestinationLocation = new LocationPrintDto
            {
                Name = document.DestinationLocationName,
                Address = new AddressPrintDto
                {
                    Street = document.DestinationLocationAddress,
                    City = document.DestinationLocationCity,
                    PostalCode = document.DestinationLocationPostalCode,
                    CountryName = document.DestinationLocationCountryName,
                }
            },

            Customer = new CustomerPrintDto
            {
                Code = document.Customer?.Code ?? string.Empty,
                Name = document.CustomerName,
                VatNumber = document.Customer?.VatNumber ?? string.Empty,
            },
            Supplier = new SupplierPrintDto
            {
                Code = document.Supplier?.Code ?? string.Empty,
                Name = document.SupplierName,
                VatNumber = document.Supplier?.VatNumber ?? string.Empty,
            },

            DeliveryAddress = new AddressPrintDto
            {
                Street = document.DeliveryCustomerAddress?.Address ?? string.Empty,
                City = document.DeliveryCustomerAddress?.City ?? string.Empty,
                PostalCode = document.DeliveryCustomerAddress?.PostalCode ?? string.Empty,
                CountryName = document.DeliveryCustomerAddress?.Country.Name ?? string.Empty,
            },

            Driver = new DriverPrintDto
            {
                Name = document.DriverName,
            },
            Vehicle = new VehiclePrintDto
            {
                Model = document.VehicleModel,
                LicensePlate = document.VehicleLicensePlate,
            },

            Carrier = new CarrierPrintDto
            {
                Code = string.Empty,
                Name = document.CarrierName,
                VatNumber = string.Empty,
            },

            DocumentLines = new List<DocumentLinePrintDto>(),
            HandlingUnits = new List<HandlingUnitPrintDto>(),
        };

        var handlingUnitDtos = new List<HandlingUnitPrintDto>();
        foreach (var documentLine in document.DocumentLines)
        {
            // Same in-place default, per line. Allocations without a DestinationHandlingUnit are
            // skipped and add nothing to the label list.
            documentLine.DocumentLineAllocations ??= new List<DocumentLineAllocation>();
            foreach (var allocation in documentLine.DocumentLineAllocations)
            {
                var handlingUnit = allocation.DestinationHandlingUnit;
                if (handlingUnit is not null)
                {
                    // Units are matched by LabelCode alone, so two handling units with the same
                    // label code end up in one entry, keeping the SeriesCode of the first one
                    // seen.
                    if (handlingUnitDtos.All(hu => hu.LabelCode != handlingUnit.LabelCode))
                    {
                        handlingUnitDtos.Add(new HandlingUnitPrintDto
                        {
                            LabelCode = handlingUnit.LabelCode,
                            SeriesCode = handlingUnit.SeriesCode,
                            HandlingUnitProducts = new List<HandlingUnitProductPrintDto>(),
                            OriginDocument = documentDto,
                        });
                    }

                    // Adds one product entry per allocation: product and packaging come from the
                    // line, while quantity, UOM and lot come from the allocation.
                    // ContainedQuantity multiplies the allocation quantity by the units per
                    // package, so 3 packages of 12 give 36, and a line with no packaging gives 0.
                    handlingUnitDtos.First(hu => hu.LabelCode == handlingUnit.LabelCode).HandlingUnitProducts.Add(new HandlingUnitProductPrintDto
                    {
                        Product = new ProductPrintDto
                        {
                            Reference = documentLine.Product?.Reference ?? string.Empty,
                            Name = documentLine.Product?.Name ?? string.Empty,
                            Barcode = string.Empty,
                        },
                        ProductPackaging = new ProductPackagingPrintDto
                        {
                            Name = documentLine.ProductPackaging?.Name ?? string.Empty,
                            Quantity = documentLine.ProductPackaging?.Quantity ?? 0,
                            Gtin = documentLine.ProductPackaging?.GTIN ?? string.Empty,
                            AltReference = documentLine.ProductPackaging?.AltReference ?? string.Empty,
                        },
                        Quantity = allocation.Quantity,
                        ContainedQuantity = allocation.Quantity * (documentLine.ProductPackaging?.Quantity ?? 0),
                        Uom = new UomPrintDto
                        {
                            Name = allocation.UOMName,
                            Abbreviation = allocation.UOMAbbreviation,
                            Factor = allocation.UOMFactor,
                        },
                        Lot = new LotPrintDto
                        {
                            Code = allocation.Lot?.Code ?? string.Empty,
                            TradeLotCode = allocation.Lot?.TradeLot?.Code ?? string.Empty,
                            LayDate = allocation.Lot?.LayDate,
                            EggProducerCode = allocation.Lot?.EggProducerCode ?? string.Empty,
                            BestBeforeDate = allocation.Lot?.BestBeforeDate,
                        },
                    });
                }
            }
        }

        // Lines are projected separately from the label list. Here the product reference and name
        // come from the line's copied ProductReference and Description, not from the Product
        // entity, and AltReference is always empty. Each line's HandlingUnits has one entry per
        // allocation with a destination unit, with no de-duplication and an empty product list, so
        // a line allocating twice to label A lists A twice.
        documentDto.DocumentLines = document.DocumentLines.Select(dl => new DocumentLinePrintDto
        {
            Description = dl.Description,
            Product = new ProductPrintDto
            {
                Reference = dl.ProductReference,
                Name = dl.Description,
                Barcode = string.Empty,
            },
            ProductPackaging = new ProductPackagingPrintDto
            {
                Name = dl.ProductPackaging?.Name ?? string.Empty,
                Quantity = dl.ProductPackaging?.Quantity ?? 0,
                Gtin = dl.ProductPackaging?.GTIN ?? string.Empty,
                AltReference = string.Empty,
            },
            Uom = new UomPrintDto
            {
                Name = dl.UOMName,
                Abbreviation = dl.UOMAbbreviation,
                Factor = dl.UOMFactor,
            },
            Quantity = dl.Quantity,
            HandlingUnits = (dl.DocumentLineAllocations ?? new List<DocumentLineAllocation>()).Where(dla => dla.DestinationHandlingUnit != null).Select(dla => new HandlingUnitPrintDto
            {
                LabelCode = dla.DestinationHandlingUnit.LabelCode,
                SeriesCode = dla.DestinationHandlingUnit.SeriesCode,
                HandlingUnitProducts = new List<HandlingUnitProductPrintDto>(),
                OriginDocument = documentDto,
            }).ToList(),
        }).ToList();

        // Replaces the empty list set in the initializer with the grouped labels built above.
        documentDto.HandlingUnits = handlingUnitDtos;

        return documentDto;
    }
    
    /// <summary>
    /// Prints one document. A missing document or report throws a plain Exception with a Portuguese
    /// message. When printQR is set, the document is fetched again through
    /// GetDocumentWithRelatedList and serialized into QR code parts; otherwise the QRCodes data set
    /// is an empty array.
    /// </summary>
    public async Task PrintDocument(Guid documentId, string printer, string reportId, int numCopies, bool printQR = false)
    {
        var documentToPrint = await FindDocument(documentId);
        if (documentToPrint is null)
        {
            throw new Exception("Documento não encontrado");
        }

        // The report is looked up after the document, so a missing document is reported even when
        // the report id is also wrong.
        var reportFile = await _reportFileService.FindByIdAsync(reportId, true);

        if (reportFile is null)
        {
            throw new Exception($"Relatório {reportId} não encontrado");
        }
        
        var reportManager = ServiceLocator.GetRequiredService<IReportManager>();
        var company = await _companyService.GetAsync();
        
        QRCodePart[] qrCodeParts = Array.Empty<QRCodePart>();
        
        if (printQR)
        {
            var documentQRService = new DocumentQRService();
            var documentList = await _documentService.GetDocumentWithRelatedList(documentId, new[] { "DocumentLines" });
            // The list is asserted non-null with the ! operator; each part from GetParts becomes
            // one row of the QRCodes data set.
            qrCodeParts = documentQRService.SerializeDocuments(documentList!).GetParts().ToArray();
        }
        
        // creates a data structure only for printing
        var documentDto = MakeDocumentPrintDto(documentToPrint);

        // Each value must be an IEnumerable, so the single company and the document DTO are
        // wrapped in one-element arrays; the keys are the data set names handed to the report.
        var printData = new Dictionary<string, System.Collections.IEnumerable>
        {
            { "Company", new[] { company } },
            { "Document", new[] { documentDto } },
            { "QRCodes", qrCodeParts },
        };

        await reportManager.Print(reportFile, printer, numCopies, printData);
    }

    /// <summary>
    /// Prints the de-duplicated handling units of a document as pallet labels, one data row per
    /// label code. Each row carries its product entries and a back-reference to the document DTO.
    /// </summary>
    public async Task PrintPalletLabels(Guid documentId, string printer, string reportId, int numCopies)
    {
        var documentToPrint = await FindDocument(documentId);
        if (documentToPrint is null)
        {
            throw new Exception("Documento não encontrado");
        }

        var reportFile = await _reportFileService.FindByIdAsync(reportId, true);

        if (reportFile is null)
        {
            throw new Exception($"Relatório {reportId} não encontrado");
        }
        
        var documentDto = MakeDocumentPrintDto(documentToPrint);
        
        // Copies the grouped handling units into a new list, keeping their order of first
        // appearance in the document lines.
        var palletLabelDtos = new List<HandlingUnitPrintDto>();
        foreach (var huDto in documentDto.HandlingUnits)
        {
            palletLabelDtos.Add(huDto);
        }

        // A document with no allocation to a handling unit prints nothing and returns normally.
        // The report has already been looked up by then, so a bad report id still throws in that
        // case.
        if (palletLabelDtos.Any() is false)
        {
            return;
        }
        
        // The report manager and the company are only fetched once there is at least one label to
        // print.
        var reportManager = ServiceLocator.GetRequiredService<IReportManager>();
        var company = await _companyService.GetAsync();

        var printData = new Dictionary<string, System.Collections.IEnumerable>
        {
            { "Company", new[] { company } },
            { "PalletLabel", palletLabelDtos },
        };

        await reportManager.Print(reportFile, printer, numCopies, printData);
        
    }

    /// <summary>
    /// Prints a caller-built packaging label with no document lookup, so only a missing report can
    /// make it throw before printing.
    /// </summary>
    public async Task PrintPackagingLabel(PackagingLabelDto packagingLabel, string printer, string reportId,
        int numCopies)
    {
        // This works without a predefined documentId
        
        var reportFile = await _reportFileService.FindByIdAsync(reportId, true);

        if (reportFile is null)
        {
            throw new Exception($"Relatório {reportId} não encontrado");
        }
        
        var reportManager = ServiceLocator.GetRequiredService<IReportManager>();
        var company = await _companyService.GetAsync();

        var printData = new Dictionary<string, System.Collections.IEnumerable>
        {
            { "Company", new[] { company } },
            { "PackagingLabel", new[] { packagingLabel } },
        };

        await reportManager.Print(reportFile, printer, numCopies, printData);
    }
}
