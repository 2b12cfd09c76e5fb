// Opening balance batches: the list, and the upload, zeroing, patient reconciliation, preview (approve, post) and reverse modals it opens.
$(function () {
    var base = '/GeneralLedger/OpeningBalanceBatches/';
    var kinds = { 1: 'Trial balance upload', 2: 'Cutover to zero', 3: 'Client/patient reconciliation', 4: 'Sub-piastre carry' };
    var statuses = { 1: 'Draft', 2: 'Posted', 3: 'Reversed' };

    function load() {
        gl.run(gl.api('GET', '/opening-balance-batches' + gl.params({ kind: $('#filterBatchKind').val(), status: $('#filterBatchStatus').val() })), function (batches) {
            var $table = $('#openingBalanceBatchTable').empty().append('<thead><tr><th>Kind</th><th>Status</th><th>As of</th><th>Posting date</th>'
                + '<th class="text-end">Debit</th><th class="text-end">Credit</th><th>Description</th><th></th></tr></thead>');
            var $body = $('<tbody>').appendTo($table);
            batches.forEach(function (b) {
                var $actions = $('<td>').append($('<button type="button" class="btn btn-sm btn-outline-primary me-1 ob-preview">Preview</button>').data('id', b.id));
                if (b.status === 2 && $('#obRights').data('reverse') === 'True') {
                    $actions.append($('<button type="button" class="btn btn-sm btn-outline-danger ob-reverse">Reverse</button>').data('id', b.id));
                }
                $body.append($('<tr>').append($('<td>').text(kinds[b.kind]), $('<td>').text(statuses[b.status]), $('<td>').text(gl.date(b.asOfDate)),
                    $('<td>').text(gl.date(b.postingDate)), $('<td class="text-end">').text(gl.money(b.totalDebit)), $('<td class="text-end">').text(gl.money(b.totalCredit)),
                    $('<td>').text((b.description || '') + ' ' + (b.sourceFileName || '')), $actions));
            });
        });
    }

    // Runs a batch call; a success closes the open modal and shows the batch's preview, a failure lists its errors.
    function batchCall(promise, errorField, previewId) {
        promise.then(function (result) {
            if (!result.isSuccess) {
                $(errorField).removeClass('d-none').show().text(result.errors.map(function (e) { return e.message; }).join(' '));
                return;
            }
            var $modal = $('#gl-modal-host .modal');
            $modal.one('hidden.bs.modal', function () { gl.openModal(base + 'PreviewModal?Id=' + (previewId || result.value)); });
            gl.closeModal($modal);
        }).catch(function (e) { $(errorField).removeClass('d-none').show().text(e.message); });
    }

    async function refreshLedger() {
        var result = await gl.api('GET', '/opening-balance-batches/patient-ledger?cutoffDate=' + $('#obReconCutoffDate').val());
        if (!result.isSuccess) {
            $('#obReconRole-error').text(result.errors[0].message).show();
            return;
        }
        $('#obReconLedgerReceivable').text(gl.money(result.value.ledgerPatientReceivable));
        $('#obReconLedgerCredit').text(gl.money(result.value.ledgerPatientCredit));
        $('#obReconLedgerNet').text(gl.money(result.value.ledgerPatientNet)).data('net', result.value.ledgerPatientNet);
        refreshDifference();
    }

    function refreshDifference() {
        var client = (Number($('#obReconClientRemainder').val()) || 0) - (Number($('#obReconClientAdvance').val()) || 0);
        $('#obReconDifference').text(gl.money(client - ($('#obReconLedgerNet').data('net') || 0)));
    }

    $('#btnSearch').on('click', load);
    $('#btnClear').on('click', function () { $('.search-filter').val(''); load(); });
    $('#btnUploadTrialBalance').on('click', function () { gl.openModal(base + 'UploadModal'); });
    $('#btnCutoverZero').on('click', async function () {
        await gl.openModal(base + 'ZeroingModal');
        await gl.fillAccounts('#obZeroingAccounts');
        $('#obZeroingAccounts option[value=""]').remove();
        (await gl.api('GET', '/account-roles')).forEach(function (r) { $('#obZeroingRole').append($('<option>').val(r.name).text(r.name)); });
        $('#obZeroingRole').val('OpeningBalanceEquity');
    });
    $('#btnPatientReconciliation').on('click', async function () {
        await gl.openModal(base + 'PatientReconciliationModal');
        refreshLedger();
    });
    $('#openingBalanceBatchTable').on('click', '.ob-preview', function () { gl.openModal(base + 'PreviewModal?Id=' + $(this).data('id')); })
        .on('click', '.ob-reverse', function () { gl.openModal(base + 'ReverseModal?Id=' + $(this).data('id')); });

    $(document).on('click', '#obUploadSubmit', function () {
        batchCall(gl.upload('/opening-balance-batches/upload', $('#obUploadForm')[0]), '#obUpload-error');
    }).on('click', '#obZeroingSubmit', function () {
        batchCall(gl.api('POST', '/opening-balance-batches/zeroing', {
            cutoffDate: $('#obZeroingCutoffDate').val(), accountIds: $('#obZeroingAccounts').val(), role: $('#obZeroingRole').val(), description: $('#obZeroingDescription').val()
        }), '#obZeroing-error');
    }).on('change', '#obReconCutoffDate', refreshLedger).on('input', '#obReconClientRemainder, #obReconClientAdvance', refreshDifference).on('click', '#obReconSubmit', function () {
        batchCall(gl.api('POST', '/opening-balance-batches/patient-reconciliation', {
            cutoffDate: $('#obReconCutoffDate').val(), postingDate: $('#obReconPostingDate').val(), clientPatientRemainder: Number($('#obReconClientRemainder').val()) || 0,
            clientPatientAdvance: Number($('#obReconClientAdvance').val()) || 0, role: $('#obReconRole').val() || null, description: $('#obReconDescription').val()
        }), '#obReconRole-error');
    }).on('click', '#obPreviewApprove, #obPreviewPost', function () {
        var id = $('#obPreviewId').val();
        if (!$('#obPreviewError').length) {
            $('#openingBalancePreviewModal .modal-body').prepend('<div class="alert alert-danger d-none" id="obPreviewError"></div>');
        }
        batchCall(gl.api('POST', '/opening-balance-batches/' + id + (this.id === 'obPreviewPost' ? '/post' : '/approve')), '#obPreviewError', id);
    }).on('click', '#obReverseSubmit', function () {
        var id = $('#obReverseId').val();
        batchCall(gl.api('POST', '/opening-balance-batches/' + id + '/reverse', { date: $('#obReverseDate').val() || null }), '#obReverse-error', id);
    }).on('gl:saved', load);
    load();
});
