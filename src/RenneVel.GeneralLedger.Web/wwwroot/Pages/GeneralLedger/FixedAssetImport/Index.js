// Uploads the file of fixed assets; lists the rows that were not created.
$(function () {
    gl.fillAccounts('#offsetAccountId');
    $('#fixedAssetImportForm').on('submit', function (e) {
        e.preventDefault();
        gl.run(gl.upload('/fixed-assets/import', this), function (result) {
            gl.message(result.created + ' assets were created.', result.errors.length === 0);
            $('#importErrors').empty().append(result.errors.map(function (error) { return $('<li>').text(error); }));
        });
    });
});
