// The create and edit modal of a payment instrument: with an id it loads and updates the instrument, else it creates one.
(async function () {
    var id = $('#editInstrumentId').val();
    var instrument = id ? (await gl.api('GET', '/payment-instruments')).find(function (i) { return i.id === id; }) : null;
    await gl.fillAccounts('#editSettlementAccount', instrument && instrument.settlementAccountId);
    if (instrument) {
        $('#editInstrumentType').val(instrument.instrumentType);
        $('#editDisplayName').val(instrument.displayName);
        $('#editHandle').val(instrument.handle);
        $('#editRequireProof').prop('checked', instrument.requireProof);
        $('#editIsActive').prop('checked', instrument.isActive);
    }
    $('#btnEditSave').on('click', function () {
        var input = {
            instrumentType: $('#editInstrumentType').val(), displayName: $('#editDisplayName').val(), handle: $('#editHandle').val(),
            settlementAccountId: $('#editSettlementAccount').val() || '00000000-0000-0000-0000-000000000000',
            requireProof: $('#editRequireProof').is(':checked'), isActive: $('#editIsActive').is(':checked')
        };
        gl.saveById('/payment-instruments', id, input, '#instrumentEditModal', '#editDisplayName-error');
    });
})();
